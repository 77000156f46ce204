/*
 * Tests the container's Load extension, which runs modules in stages: Configure on every module,
 * then the platform callback, then CheckState on every module, then Load on every module. Module
 * records each stage it enters in a shared list and can throw at a chosen stage. This shows both
 * the order and how far loading gets before a failure stops it, and the failure is also checked in
 * the captured error output.
 */
using System;
using System.Collections.Generic;
using Prinemex.PCL.Core.IoCLoader;
using TinyIoC;
using Xunit;

namespace KWL.Tests
{
    public class IoCLoaderTests
    {
        /// <summary>
        /// Each stage appends "name.stage" before it may throw, so the failing call itself appears
        /// in the list.
        /// </summary>
        private class Module : IModule
        {
            private readonly List<string> _calls;
            private readonly string _name;
            private readonly string _failingStage;

            public Module(List<string> calls, string name, string failingStage = null)
            {
                _calls = calls;
                _name = name;
                _failingStage = failingStage;
            }

            public void Configure(TinyIoCContainer container) => Record("Configure");
            public void CheckState(TinyIoCContainer container) => Record("CheckState");
            public void Load(TinyIoCContainer container) => Record("Load");

            private void Record(string stage)
            {
                _calls.Add(_name + "." + stage);
                // A null _failingStage matches no stage, so such a module never throws.
                if (stage == _failingStage)
                {
                    throw new InvalidOperationException(_name + " cannot " + stage);
                }
            }
        }

        [Fact]
        public void ModulesLoadStageByStageWithThePlatformCallbackAfterConfigure()
        {
            var calls = new List<string>();
            var container = new TinyIoCContainer();

            container.Load(new IModule[] { new Module(calls, "A"), new Module(calls, "B") }, c => calls.Add("platform"));

            Assert.Equal(new[] { "A.Configure", "B.Configure", "platform", "A.CheckState", "B.CheckState", "A.Load", "B.Load" }, calls);
        }

        [Fact]
        public void AFailingModuleStopsTheLaterStagesAndIsLoggedAsFatal()
        {
            var calls = new List<string>();
            var container = new TinyIoCContainer();
            Exception thrown = null;

            // CaptureError returns what was written to the error output during the action.
            // Record.Exception catches the throw so the exception and the log can both be checked.
            var output = UtilsTests.CaptureError(() => thrown = Record.Exception(() =>
                container.Load(new IModule[] { new Module(calls, "A"), new Module(calls, "B", "CheckState") }, c => calls.Add("platform"))));

            Assert.IsType<InvalidOperationException>(thrown);
            // B fails at CheckState, so no Load stage runs for either module, not even A's.
            Assert.Equal(new[] { "A.Configure", "B.Configure", "platform", "A.CheckState", "B.CheckState" }, calls);
            Assert.Contains("FATAL", output);
            // The log entry names the failed stage and the module's type name, Module.
            Assert.Contains("CheckState() failed for module: Module", output);

            calls.Clear();
            // A throwing platform callback stops loading right after the Configure stage.
            Assert.ThrowsAny<Exception>(() => container.Load(new IModule[] { new Module(calls, "A") }, c => throw new Exception("no platform")));
            Assert.Equal(new[] { "A.Configure" }, calls);
        }
    }
}
