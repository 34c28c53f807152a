using DRAVEVIO.DriveStartup.Controls.Common;
using Xunit;

namespace DriveStartupUi.Tests
{
    /// <summary>
    /// The tree behind the parameter browser's grid: a node put in a child's place takes its parent.
    /// </summary>
    public class TreeGridViewTests
    {
        [Fact]
        public void NodeSetInPlaceOfAChildTakesItsParentAndPath()
        {
            var root = new TreeGridViewNode("Root");
            var group = root.Nodes.Add("Group");
            var old = group.Nodes.Add("Old");
            var replacement = new TreeGridViewNode("New");

            group.Nodes[0] = replacement;

            Assert.Same(group, replacement.Parent);
            Assert.Equal(2, replacement.Level);
            Assert.Equal(@"Group\New", replacement.FullPath);
            Assert.Null(old.Parent);
        }
    }
}
