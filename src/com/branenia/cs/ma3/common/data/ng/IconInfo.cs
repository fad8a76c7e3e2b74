using System;

using com.branenia.cs.ma3.common.data.serviceclient;

namespace com.branenia.cs.ma3.common.data.ng
{
    /// <summary>
    /// IconInfo contains the actual icon.
    /// </summary>
    [System.Serializable]
    public class IconInfo
    {
        /// <summary>
        /// Holds the actual Data Icon
        /// </summary>
        public DataIcon aDataIcon = null;
    }
}
