using System;
using System.Linq;
using AlriDex.Common;
using log4net;
using Xunit;

namespace AlriDex.Common.Tests
{
    public class ExceptionManagerTests
    {
        private class Notificator : INotificator
        {
            public Notification Last;
            public void Notify(Notification notification) { Last = notification; }
        }

        [Fact]
        public void Try_CollectsExceptionsByContainerAndKey()
        {
            var logger = LogManager.GetLogger(typeof(ExceptionManagerTests));
            var manager = new ExceptionManager(nameof(Try_CollectsExceptionsByContainerAndKey));
            var notificator = new Notificator();

            Assert.True(ExceptionManager.Try(logger, "g", "壁", 1, () => { }, null, manager, notificator));
            Assert.False(ExceptionManager.Try(logger, "g", "壁", 1, () => throw new InvalidOperationException("a"), null, manager, notificator));
            Assert.False(ExceptionManager.Try(logger, "g", "壁", 2, () => throw new ArgumentException("b"), k => "key" + k, manager, notificator));
            Assert.False(ExceptionManager.Try(logger, "g", "床", 3, () => throw new Exception("c"), null, manager, notificator));

            Assert.Equal(2, manager.ExceptionContainers.Count);
            var wall = manager.ExceptionContainers.Single(c => c.Name == "壁");
            Assert.Equal(new object[] { "1", "key2" }, wall.Exceptions.Select(e => e.Key).ToArray());
            Assert.IsType<ArgumentException>(wall.Exceptions[1].Value);
            Assert.Equal(NotificationType.Error, notificator.Last.Type);
            Assert.Equal("3", notificator.Last.Message);
        }

        [Fact]
        public void Try_WithoutManager_RunsTheAction()
        {
            var logger = LogManager.GetLogger(typeof(ExceptionManagerTests));
            ExceptionManager.CurrentExceptionManager = null;
            var ran = false;

            Assert.True(ExceptionManager.Try(logger, "g", "壁", 1, () => ran = true));
            Assert.True(ran);
            Assert.False(ExceptionManager.Try(logger, "g", "壁", 2, () => throw new InvalidOperationException("a")));
        }
    }
}
