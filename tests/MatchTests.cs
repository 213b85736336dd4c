using System.Linq;
using Xunit;

public class MatchTests
{
    [Fact]
    public void WholeCpuMatchEndsInTheRanking()
    {
        Play.Match(7);
        int turns = Play.ToResult();
        Assert.True(turns > 3);
        var ranks = Enumerable.Range(0, 4).Select(i => Play.Line("Canvas/Frame" + i + "/Rank")).ToList();
        Assert.Contains("\"1st.\"", ranks[0]);
    }
}
