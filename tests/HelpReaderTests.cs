/*
 * Checks that the help reader splits a help file into topics at each HEADER to END block, with a
 * trimmed header, a key and a body whose lines end in CRLF. A file that cannot be found gives a
 * topic headed Missing Help File instead.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using Modulus96.Instrument;
using Xunit;

public class HelpReaderTests
{
    [Fact]
    public void ReadsEachTopicWithItsKeyAndBody()
    {
        // ReadFile gets only a file name, so the help file is written to the folder of the running
        // test assembly.
        string dir = Path.GetDirectoryName(new System.Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
        File.WriteAllText(Path.Combine(dir, "help-test.txt"),
            "<HEADER> Read Tab \n<KEY>Read\nShort line.\n<END>\n<HEADER>Results\n<KEY>Results\nSecond.\n<END>\n");
        var topics = new ArrayList();
        new HelpReader().ReadFile(topics, "help-test.txt");

        Assert.Equal(2, topics.Count);
        var first = (HelpTopic)topics[0];
        Assert.Equal("Read Tab", first.Header);
        Assert.Equal("Read", first.Key);
        Assert.Equal("Short line.\r\n", first.Body);
        Assert.Equal("Results", ((HelpTopic)topics[1]).Header);

        topics.Clear();
        new HelpReader().ReadFile(topics, "no-such-help.txt");
        Assert.Equal("Missing Help File", ((HelpTopic)topics[0]).Header);
    }
}
