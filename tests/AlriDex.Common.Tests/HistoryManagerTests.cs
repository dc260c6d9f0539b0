using System.Linq;
using System.Transactions;
using AlriDex.Common;
using Xunit;

namespace AlriDex.Common.Tests
{
    public class HistoryManagerTests
    {
        [Fact]
        public void UndoRedo_RestoresPreviousAndNextValue()
        {
            var history = new HistoryManager();
            history.Register(new HistoryContainer("k", 1));
            history.Register(new HistoryContainer("k", 2));
            history.Register(new HistoryContainer("k", 3));

            Assert.Equal(2, history.Undo().Value);
            Assert.Equal(1, history.Undo().Value);
            Assert.False(history.CanUndo);
            Assert.Equal(2, history.Redo().Value);
            Assert.Equal(2, history.CurrentHistories["k"].Value);

            history.Register(new HistoryContainer("k", 9));
            Assert.False(history.CanRedo);
        }

        [Fact]
        public void UndoTransaction_RestoresAllChangesOfOneTransaction()
        {
            var history = new HistoryManager();
            history.Register(new HistoryContainer("a", 1));
            history.Register(new HistoryContainer("b", 1));
            using (var scope = new TransactionScope())
            {
                history.Register(new HistoryContainer("a", 2));
                history.Register(new HistoryContainer("b", 2));
                scope.Complete();
            }
            history.Register(new HistoryContainer("a", 3));

            Assert.Single(history.UndoTransaction());
            var restored = history.UndoTransaction();

            Assert.Equal(2, restored.Count);
            Assert.Equal(1, history.CurrentHistories["a"].Value);
            Assert.Equal(1, history.CurrentHistories["b"].Value);
        }
    }
}
