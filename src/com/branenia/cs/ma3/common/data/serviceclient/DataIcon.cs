using System;

namespace com.branenia.cs.ma3.common.data.serviceclient
{
    /// <summary>
    /// Contains all information related to a product icon.
    /// </summary>
    [System.Serializable]
    public class DataIcon
    {
        /// <summary>
        /// Unique icon identifier.
        /// </summary>
        public long aIconId;

        /// <summary>
        /// Icon file local name.
        /// </summary>
        public string aIconName;

        /// <summary>
        /// The icon file bytes.
        /// </summary>
        public byte[] aIconFile;

        /// <summary>
        /// A time when the icon was last updated.
        /// </summary>
        public long aIconLastUpdated;
    }
}
