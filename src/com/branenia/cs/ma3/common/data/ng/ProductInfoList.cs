using System;
using System.Collections.Generic;

using com.branenia.cs.ma3.common.data.serviceclient;

namespace com.branenia.cs.ma3.common.data.ng
{
    /// <summary>
    /// Holds lists over ProductInfo and IconInfo
    /// </summary>
    [System.Serializable]
    public class ProductInfoList
    {
        /// <summary>
        /// List containing all the products
        /// </summary>
        public java.util.List<DataProduct> aProductInfoList = null;
        /// <summary>
        /// List containing all the icons that are present in the ProductInfoList
        /// </summary>
        public java.util.List<IconInfo> aIconInfoList = null;
    }
}
