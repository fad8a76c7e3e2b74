using System;
using System.Collections.Generic;

namespace com.branenia.cs.ma3.common.data.serviceclient
{
	/**
	* Contains all information related to a product.
	*/
	[System.Serializable]
    public class DataProduct
	{
		/**
		* Unique product identifier.
		*/
		public long aId;

		/**
		* Product version number.
		*/
		public long aProductVersionNumber;

		/**
		* Time when this product was last updated.
		*/
		public long aProductLastUpdated;

		/**
		* User readable product name.
		*/
		public string aDisplayName;

        /**
        * Unique icon identifier.
        */
        public long aIconId;

		/**
		* Product model identifiers.
		*/
		public DataIdentifier[] aModelIdentifiers;

		/**
		* Product instruction identifier.
		*/
		public DataIdentifier aInstructionIdentifier;

		/// <summary>
		/// Tags are free-form strings; this class never checks them against a fixed set, so an
		/// unrecognised tag is stored as-is.
		/// </summary>
		public string aProductTypeTag;
		public string aFormFactorTag;
		public string[] aConnectionTypeTags;

        public long aRTLDate;
        /// <summary>
        /// These lists are java.util.List rather than a .NET collection, so code reading them must
        /// use that type's API.
        /// </summary>
        public java.util.List<string> aTAC8List;
        public java.util.List<string> aManufCodeList;

        public String aCommunicationMode;
        public String aFlashModeButton;
        public String aSocketType;

        public String aName;
        public String aInstructionType;

        public String aFormFactor;
        public String aPhysicalLayout;
        public String aSocketPlacement;

        /// <summary>
        /// Defaults to false when a serialized record does not set it.
        /// </summary>
        public bool aReqExUnitBeforeCust;
	}
}
