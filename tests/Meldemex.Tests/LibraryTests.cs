/*
 * Unit tests for the shared helper library: command-line parsing, string formatting and extension
 * methods, XML merging and serialization, the log4net file reader and its time-difference column,
 * the byte-array pool, argument checks in impersonation, CRC-32, zip extraction and the temp-path
 * helpers. Files go into fresh temp locations from Ui.NewFolder or IOHelper. The pool test works
 * on MemoryHelper's static pool, so it sees entries other code may have added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Meldemex.Core.AppCommon;
using Meldemex.Core.Common;
using Meldemex.Core.Common.Logging.Log4Net;
using Meldemex.Core.Common.Windows;
using Meldemex.Core.Common.XmlSerialization;
using Meldemex.Core.Common.Zip;
using Meldemex.Core.Utilities.Log4NetFileComparer;
using Xunit;

namespace Meldemex.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void CommandLineHelperFindsColonArgumentsByPrefix()
        {
            // Names match without regard to case and by prefix. "/Arguments" finds "/arguments:",
            // and "/admin" finds "/administrator:yes" but yields an empty value. An argument with
            // nothing after its colon also gives an empty string.
            var args = new[] { "app.exe", "/arguments:-c 'x y'", "/ProcessWindowStyle:", "/administrator:yes" };
            Assert.True(CommandLineHelper.HasArgumentWithColonAndValue(args, "/Arguments", out var value));
            Assert.Equal("-c 'x y'", value);
            Assert.True(CommandLineHelper.HasArgumentWithColonAndValue(args, "/ProcessWindowStyle", out value));
            Assert.Equal(string.Empty, value);
            Assert.True(CommandLineHelper.HasArgumentWithColonAndValue(args, "/admin", out value));
            Assert.Equal(string.Empty, value);
            Assert.False(CommandLineHelper.HasArgumentWithColonAndValue(args, "/missing", out value));
            // Bool arguments are trimmed and compared without regard to case. HasAllBoolArguments
            // fails as soon as one of the wanted flags is absent.
            Assert.True(CommandLineHelper.HasBoolArgument(new[] { " /Silent " }, "/silent"));
            Assert.False(CommandLineHelper.HasAllBoolArguments(new[] { "/a" }, new[] { "/a", "/b" }));
        }

        [Fact]
        public void CommandLineHelperParsesNamesValuesQuotesAndFlags()
        {
            // Eleven raw arguments collapse to seven names. "-name=value" and "/name:second" share
            // a key, and the first value stays. "bare" has no prefix and becomes no name. A flag
            // followed by a plain word, as in "-v 1.2" or "/drive D:\logs", takes that word as its
            // value. "--flag" and "/last" with nothing after them become "true", and the quotes
            // around "a b" are removed.
            var parameters = CommandLineHelper.ParseArguments(new[] { "-name=value", "/path:C:\\x", "--flag", "/quoted:\"a b\"", "bare", "-v", "1.2", "/name:second", "/drive", "D:\\logs", "/last" });
            Assert.Equal("value", parameters["name"]);
            Assert.Equal("C:\\x", parameters["path"]);
            Assert.Equal("true", parameters["flag"]);
            Assert.Equal("a b", parameters["quoted"]);
            Assert.Equal("1.2", parameters["v"]);
            Assert.Equal("D:\\logs", parameters["drive"]);
            Assert.Equal("true", parameters["last"]);
            Assert.Equal(7, parameters.Count);
        }

        [Fact]
        public void FormatHelperFormatsIdentifiers()
        {
            // An acronym run such as "XMLFile" is not split, while the extra spaces before "Name"
            // shrink to one. In the underscore form, words are split at underscores, doubled ones
            // included, and the underscores are dropped.
            Assert.Equal("My XMLFile Name", FormatHelper.FormatFromPascal("MyXMLFile   Name"));
            Assert.Null(FormatHelper.FormatFromPascal((object)null));
            Assert.Equal("RunAsAdmin", FormatHelper.FormatPascalFromUnderScore("RUN_AS__ADMIN"));
            Assert.Equal("\"x\"", FormatHelper.AddQuotationMarks("x"));
        }

        [Fact]
        public void ExtensionsSplitJoinMatchAndCompare()
        {
            // SplitIntoTwo cuts at the first separator only, so the second part keeps its later
            // "=".
            Assert.Equal(Tuple.Create("a", "b=c"), "a=b=c".SplitIntoTwo("="));
            Assert.True("ab-cd".TryParseExact("{0}-{1}", out var values, false));
            Assert.Equal(new[] { "ab", "cd" }, values);
            Assert.Equal("a, b", new[] { "a", "b" }.ToCsvList());
            // SqlLike takes the pattern as receiver and the text as argument. % stands for any
            // run, _ for one character, and brackets for a set or range. Matching ignores case, as
            // "j_hn" against "JOHN" shows.
            Assert.True("%o%".SqlLike("john"));
            Assert.True("j_hn".SqlLike("JOHN"));
            Assert.False("[a-c]%".SqlLike("dog"));
            Assert.True("[dfg]og".SqlLike("dog"));
            Assert.False(new[] { 1, 2 }.Contains(x => x > 5));
            Assert.True(5.NotIn(new List<int>()));
            var letters = new List<string> { "a", "b", "c" };
            // Prev and Next are given an equal but separately built string, so the lookup goes by
            // value equality, not by reference.
            Assert.Equal(new[] { "a", "c" }, new[] { letters.Prev(new string('b', 1)), letters.AsEnumerable().Next(new string('b', 1)) });
            // A null PropertyDataCollection gives the default instead of throwing.
            Assert.Equal("none", ((System.Management.PropertyDataCollection)null).GetValueOrDefault("Name", "none"));
            Assert.True("Some Text".ContainsIgnoreCase(new[] { "x", "TEXT" }));
            Assert.True(new[] { "Setting " }.StartsWithIgnoreCaseTrim(" setting receptor"));
            // Distinct with a key selector keeps the first item for each key, here the first
            // letter, so "avocado" is dropped after "apple".
            var firstPerKey = new[] { "apple", "avocado", "banana" }.Distinct(x => x[0]).ToList();
            Assert.Equal(new[] { "apple", "banana" }, firstPerKey);
            Assert.Equal(new[] { "b", "c" }, new List<string> { "a", "b", "c" }.Where(x => x != "a").DistinctBy(x => x));
        }

        [Fact]
        public void XmlHelperMergesElementsAndSerializerRenamesTheRoot()
        {
            // Elements of the same name merge into one. The first element's attributes are kept
            // (the expected output has no y), and the children of both are appended in order.
            var merged = XmlHelper.MergeXElements(new List<XElement> { XElement.Parse("<a x=\"1\"><b/></a>"), XElement.Parse("<a y=\"2\"><c/></a>") });
            Assert.Equal("<a x=\"1\"><b /><c /></a>", merged.ToString(SaveOptions.DisableFormatting));

            var serializer = new SimpleXmlSerializer<RememberedLine>();
            // The unique path from Ui.NewFolder serves only as a name base; with ".xml" appended
            // it becomes the file path.
            var path = Ui.NewFolder() + ".xml";
            // The third argument names the list's root element, which the XDocument check reads
            // back.
            serializer.SerializeListToFile(new List<RememberedLine> { new RememberedLine(3, "three"), new RememberedLine(5, null) }, path, "Lines");
            Assert.Equal("Lines", XDocument.Load(path).Root.Name.LocalName);
            var readBack = serializer.DeserializeList(path);
            Assert.Equal(new[] { "3 three", "5 " }, readBack.Select(x => x.LineNumber + " " + x.Comment));

            var text = serializer.SerializeToString(new RememberedLine(7, "seven"), Encoding.UTF8);
            // The string form starts directly with '<', so no byte-order mark precedes it even
            // with UTF-8 requested, and it carries no xsi namespace declaration.
            Assert.Equal('<', text[0]);
            Assert.DoesNotContain("xmlns:xsi", text);
            Assert.Equal("seven", serializer.DeserializeFromString(text).Comment);
            // ParseFor with a nullable enum target parses the element's text into the enum value.
            Assert.Equal(DayOfWeek.Friday, XmlHelper.ParseFor<DayOfWeek?>(XElement.Parse("<day>Friday</day>")));
        }

        [Fact]
        public void Log4NetFileSerializerReadsADocumentNumbersRowsAndTimesThem()
        {
            var path = Ui.NewFolder() + ".xml";
            // Two events 1.5 seconds apart, stamped in UTC. The reader numbers rows from 0 and
            // turns the timestamps into local time.
            File.WriteAllText(path, "<?xml version=\"1.0\"?>\n<LogEvents>\n"
                + "<LogEvent logger=\"A\" timestamp=\"2024-03-01T10:00:00.000Z\" level=\"INFO\" thread=\"1\"><message>one</message></LogEvent>\n"
                + "<LogEvent logger=\"B\" timestamp=\"2024-03-01T10:00:01.500Z\" level=\"ERROR\" thread=\"2\"><message>two</message><exception>boom</exception></LogEvent>\n</LogEvents>");
            var serializer = new Log4NetFileSerializer();
            var events = serializer.GetLogEventsFromFile(path);
            Assert.Equal(new[] { "0 A one", "1 B two" }, events.Select(x => x.RowNumber + " " + x.Logger + " " + x.Message));
            Assert.Equal("boom", events[1].Exception);
            Assert.Equal(new DateTime(2024, 3, 1, 10, 0, 1, 500, DateTimeKind.Utc).ToLocalTime(), events[1].Timestamp);

            // TimeDiff is each row's milliseconds from the chosen base row. With row 1 as base,
            // row 0 lies 1500 ms earlier and gets -1500.
            serializer.UpdateTimeDiffColumn(events, 1);
            Assert.Equal(new double?[] { -1500, 0 }, events.Select(x => x.TimeDiff));
            // A base equal to the row count leaves the earlier values in place instead of
            // throwing.
            serializer.UpdateTimeDiffColumn(events, 2);
            Assert.Equal(new double?[] { -1500, 0 }, events.Select(x => x.TimeDiff));
        }

        [Fact]
        public void MemoryHelperZeroesAReleasedArrayAndHandsItOutAgainForTheSameSize()
        {
            // Releasing the same array twice must still leave only one pool entry, which
            // Assert.Single checks below.
            var array = MemoryHelper.AllocateByteArray(4321, "test");
            array[0] = 7;
            MemoryHelper.ReleaseByteArray(array);
            MemoryHelper.ReleaseByteArray(array);
            // The entry can appear later than the release call, so the loop polls up to 500 times
            // at 10 ms, about five seconds. It then waits another 100 ms so that a second entry
            // from the double release would show up before counting.
            for (var i = 0; i < 500 && !MemoryHelper.MemoryPools.Any(x => x.BitmapBuffer == array); i++)
            {
                Thread.Sleep(10);
            }

            Thread.Sleep(100);
            Assert.Single(MemoryHelper.MemoryPools, x => x.BitmapBuffer == array);
            // A request one byte larger must not be served from this array, while the exact size
            // is. The reused array comes back zeroed and is no longer in the pool.
            Assert.NotSame(array, MemoryHelper.AllocateByteArray(4322, "other size"));
            var reused = MemoryHelper.AllocateByteArray(4321, "again");
            Assert.Same(array, reused);
            Assert.Equal(0, reused[0]);
            Assert.DoesNotContain(MemoryHelper.MemoryPools, x => x.BitmapBuffer == array);
        }

        [Fact]
        public void ImpersonationHelperChecksArgumentsAndReportsAFailedLogon()
        {
            // An empty user name is rejected with ArgumentNullException, as is a null second
            // argument to CreateLocalUser. A well-formed logon that fails surfaces as
            // ImpersonationException.
            Assert.False(string.IsNullOrEmpty(ImpersonationHelper.CurrentWindowsUser));
            Assert.Throws<ArgumentNullException>(() => ImpersonationHelper.ImpersonateUser("", "secret"));
            Assert.Throws<ArgumentNullException>(() => ImpersonationHelper.CreateLocalUser("user", null, "home"));
            Assert.Throws<ImpersonationException>(() => ImpersonationHelper.ImpersonateUser("user", "secret"));
        }

        [Fact]
        public void Crc32OfAStreamAndZipFileExtraction()
        {
            var crc32 = new CRC32();
            var copy = new MemoryStream();
            // The expected value is the standard CRC-32 check value for the ASCII digits one to
            // nine. The same call copies the input into the second stream and counts the bytes
            // read.
            Assert.Equal(0xCBF43926u, crc32.GetCrc32AndCopy(new MemoryStream(Encoding.ASCII.GetBytes("123456789")), copy));
            Assert.Equal(9, crc32.TotalBytesRead);
            Assert.Equal("123456789", Encoding.ASCII.GetString(copy.ToArray()));

            var source = Ui.NewFolder();
            Directory.CreateDirectory(Path.Combine(source, "inner"));
            File.WriteAllText(Path.Combine(source, "inner", "a.txt"), "zipped");
            var zipPath = source + ".zip";
            // The archive is built with the framework's own ZipFile, so only ExtractAll is under
            // test, and the inner folder must survive extraction.
            System.IO.Compression.ZipFile.CreateFromDirectory(source, zipPath);
            var target = IOHelper.GetTempFolderPath(true, null);
            new ZipFile(zipPath).ExtractAll(target);
            Assert.Equal("zipped", File.ReadAllText(Path.Combine(target, "inner", "a.txt")));
            // Deleting again after the folder is gone must throw nothing, here with recursive
            // given explicitly.
            IOHelper.DeleteDirectoryWithNoExceptionsThrown(target);
            Assert.False(Directory.Exists(target));
            IOHelper.DeleteDirectoryWithNoExceptionsThrown(target, true);
        }

        [Fact]
        public void IOHelperReadsALogItsWriterStillHoldsOpen()
        {
            var path = IOHelper.GetTempFileName(".xml");
            // The writer shares only Read, so a reader asking for ReadWrite sharing can still open
            // the file while it is held. The last line, which has no newline, must also come back.
            using (var writer = new StreamWriter(new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read)))
            {
                writer.WriteLine("first");
                writer.Write("second");
                writer.Flush();
                Assert.Equal(new[] { "first", "second" }, IOHelper.WriteSafeReadAllLines(path));
            }
        }

        [Fact]
        public void DefaultLoggerDiscardsEverything()
        {
            // The default logger reports debug as disabled and accepts an error with format
            // arguments without throwing.
            Assert.False(DefaultLogger.IsDebugEnabled("any"));
            DefaultLogger.ErrorFormat("any", new Exception(), "{0}", 1);
        }
    }
}
