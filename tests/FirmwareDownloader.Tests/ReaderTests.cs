/*
 * Exercises JavaObjectInputStream on Java serialization streams. One stream comes from the
 * configured ServiceUrl search endpoint and is read into the service result graph. Others are
 * files written by StandIn.WriteJavaStreams. The reader must keep back-references, so an object
 * reached twice comes back as one instance. It must reject non-stream input and unknown classes
 * with InvalidDataException. Release.VersionOrder is tested on its own, on version strings.
 */
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using com.branenia.cs.ma3.common.data.ng;
using com.branenia.cs.ma3.common.data.ng.us;
using com.branenia.cs.ma3.common.data.serviceclient;
using Xunit;

namespace FirmwareDownloader.Tests
{
	/// <summary>
	/// JavaObjectInputStream on streams that Java wrote.
	/// </summary>
	[Collection("stand-in")]
	public sealed class ReaderTests
	{
		[Fact]
		public void ReadsTheServiceAnswerFieldForField()
		{
			byte[] answer = new WebClient().DownloadData(ConfigurationManager.AppSettings["ServiceUrl"] + "search?model=A5101&cda=1300-1001");
			// Searching for one model and CDA yields a single entry.
			ServiceSearchResult result = (ServiceSearchResult)new JavaObjectInputStream(new MemoryStream(answer)).ReadObject();
			ServiceSearchResultEntry entry = result.aServiceSearchResultEntryList.Single();
			Assert.Equal(new[] { "34.1.A.2.10", "34.2.A.0.33" }, entry.aScriptSearchInfoList.aScripts.Select(item => item.aDataScriptListInfo.aScriptName));
			ScriptSearchInfo script = entry.aScriptSearchInfoList.aScripts[1];
			Assert.Equal(new[] { "Network GSM/UMTS/LTE", "Release 34.2.A.0.33", "Revision R5B" }, script.aRevisionIdentifiers.Select(item => item.aIdentifierCategory + " " + item.aIdentifierValue).OrderBy(text => text));
			Assert.Equal(script.aRevisionIdentifiers, script.aDataScriptListInfo.aIdentifiers);
			// aServiceContent is keyed by java.lang.Long, so the key is found by Equals against
			// the script id.
			java.lang.Long key = entry.aServiceContent.Keys.Single(item => item.Equals(script.aDataScriptListInfo.aScriptId));
			ServiceCompositionInfo content = (ServiceCompositionInfo)entry.aServiceContent[key];
			// The files list must be the very same instance in both places, so shared references
			// survive reading.
			Assert.Same(script.aDataFiles, content.aFiles);
			Assert.Equal(new[] { "fw_a.zip", "fw_b.zip", "modem.sin" }, script.aDataFiles.Select(item => item.aFileName).OrderBy(name => name));
			DataFile modem = script.aDataFiles.Single(item => item.aFileName == "modem.sin");
			DistributedFileInfo info = content.aDistributedFileInfos.Single(item => item.aFileContentInfoId == modem.aFileContentInfoId);
			// modem.sin is cut into 512-sized chunks over two parts indexed from 1. Their lengths
			// add up to the distributed length, which equals the file's content length.
			Assert.Equal(512, info.aChunkSize);
			Assert.Equal(new[] { 1, 2 }, info.aFileParts.Select(part => part.aIndex));
			Assert.Equal(info.aLength, info.aFileParts.Sum(part => part.aLength));
			Assert.Equal(modem.aFileContentLength, info.aLength);
		}

		[Fact]
		public void ReadsLongAndModifiedUtf8StringsAndCollectionsInsideCollections()
		{
			string folder = StandIn.WriteJavaStreams();
			java.util.ArrayList list = (java.util.ArrayList)new JavaObjectInputStream(File.OpenRead(Path.Combine(folder, "nested.ser"))).ReadObject();
			DataIdentifier identifier = (DataIdentifier)list[0];
			// 70000 characters exceed the 65535-byte limit of a short Java UTF string, so this
			// covers the long-string form.
			Assert.Equal(new string('a', 70000), identifier.aIdentifierCategory);
			// Modified UTF-8 writes \0 as two bytes and each surrogate half as its own three-byte
			// unit.
			Assert.Equal("中文\0\uD83D\uDE00", identifier.aIdentifierValue);
			// Both fields must point to one string object, read once and then referenced back.
			Assert.Same(identifier.aIdentifierValue, identifier.aClientDescription);
			// Long values read back exactly, including long.MaxValue.
			Assert.Equal(new[] { "1", "-2", long.MaxValue.ToString() }, ((java.util.LinkedList)list[1]).Select(item => item.ToString()));
			java.util.HashMap map = (java.util.HashMap)list[2];
			Assert.Equal("5", ((java.util.ArrayList)map["k"]).Single().ToString());
		}

		[Fact]
		public void RejectsWhatIsNoJavaStreamAndClassesItDoesNotKnow()
		{
			// The constructor reads the stream header, so it throws before any ReadObject call.
			Assert.Throws<InvalidDataException>(() => new JavaObjectInputStream(new MemoryStream(new byte[] { 0x3C, 0x3F, 0x78, 0x6D })));
			JavaObjectInputStream date = new JavaObjectInputStream(File.OpenRead(Path.Combine(StandIn.WriteJavaStreams(), "date.ser")));
			// Opening this stream succeeds, but reading a java.util.Date fails with that class
			// name in the message.
			Assert.Contains("java.util.Date", Assert.Throws<InvalidDataException>(() => date.ReadObject()).Message);
		}

		[Theory]
		[InlineData("34.10.A.1.2", "34.9.A.1.2", 1)]
		[InlineData("34.2.B.0.1", "34.2.A.0.1", 1)]
		[InlineData("", "1.0", -1)]
		[InlineData("34.2", "34.2.A", -1)]
		[InlineData("34.2.A.0.33", "34.2.A.0.33", 0)]
		public void OrdersReleasesPartByPart(string left, string right, int sign)
		{
			// Only the sign counts. Numeric parts compare as numbers (10 > 9) and letters compare
			// in order (B > A). A version that is a prefix of a longer one sorts first, including
			// empty against 1.0.
			Assert.Equal(sign, System.Math.Sign(Release.VersionOrder.Compare(left, right)));
		}
	}
}
