/*
 * Checks three helpers from Scripts.Snippets: walking parsed XML by path and reading "@"
 * attributes, parsing comma-separated vectors, and building a shuffled list of indexes.
 */
using Scripts.Snippets;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DataTests
    {
        [Fact]
        public void ParserWalksElementsByTagAndIndexAndReadsAttributes()
        {
            XMLNode root = new XMLParser().Parse("<theme coinsmatch1=\"4\"><levels><level index=\"0\"/><level index=\"1\" tiles=\"6\"/></levels></theme>");
            // Paths alternate tag names and zero-based indexes, so "theme>0" is the first theme
            // element; a path ending on a tag, as below, gives the list of all such children.
            Assert.Equal("4", root.GetNode("theme>0").GetValue("@coinsmatch1"));
            XMLNodeList levels = root.GetNodeList("theme>0>levels>0>level");
            Assert.Equal(2, levels.Count);
            Assert.Equal("6", ((XMLNode)levels[1]).GetValue("@tiles"));
            Assert.Null(root.GetNode("theme>0").GetValue("@coinstounlock"));
        }

        [Fact]
        public void StringToVector3ReadsInvariantNumbersAndRejectsOtherCounts()
        {
            Assert.Equal(new Vector3(1.5f, 0f, -2f), Snippets.StringToVector3("1.5,0,-2"));
            // Two components give Vector3.zero instead of throwing, and so does a null string.
            Assert.Equal(Vector3.zero, Snippets.StringToVector3("1,2"));
            Assert.Equal(Vector3.zero, Snippets.StringToVector3(null));
        }

        [Fact]
        public void RangedRandomListIsAPermutation()
        {
            int[] list = Snippets.GetRangedRandomList(20);
            System.Array.Sort(list);
            for (int i = 0; i < 20; i++)
                Assert.Equal(i, list[i]);
            Assert.Empty(Snippets.GetRangedRandomList(0));
        }
    }
}
