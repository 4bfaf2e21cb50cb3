using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TranslationTests
{
    [Fact]
    public void ParserSplitsAtFirstEqualsSkipsCommentsAndKeepsFirstDuplicate()
    {
        Dictionary<string, string> t = TranslationParser.parse("# c\n// c\n\na=b=c\nnl=x\\ny\na=second\nnoequals\n");
        Assert.Equal("b=c", t["a"]);
        Assert.Equal("x\ny", t["nl"]);
        Assert.Equal(2, t.Count);
    }
}
