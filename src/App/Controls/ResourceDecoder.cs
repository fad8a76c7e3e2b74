using System.IO;

namespace App.Controls
{
	/// <summary>
	/// Decodes embedded resources.
	/// </summary>
	internal sealed class ResourceDecoder
	{
		#region Fields

		/// <summary>
		/// The internal lock object.
		/// </summary>
		private static readonly object s_syncRoot;

		private static readonly int s_upperBound;

		private static readonly int s_lowerBound;

		/// <summary>
		/// Both streams start with zero capacity and grow only when written to.
		/// </summary>
		private static readonly MemoryStream s_stream1 = new MemoryStream(0);

		private static readonly MemoryStream s_stream2 = new MemoryStream(0);

		private static readonly byte s_byteValue;
		#endregion

		static ResourceDecoder()
		{
			// The bounds span the full int range. The lock object is created last.
			s_upperBound = int.MaxValue;
			s_lowerBound = int.MinValue;

			s_syncRoot = new object();
		}
	}
}
