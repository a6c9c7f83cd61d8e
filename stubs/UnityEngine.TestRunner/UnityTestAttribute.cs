// Stand-in for Unity's test framework: [UnityTest] runs an IEnumerator test method as a coroutine, advancing the
// engine stand-in frame by frame until it ends. The test fails on an error or exception logged that it did not
// expect (LogAssert), as Unity's runner does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using NUnit.Framework;
using NUnit.Framework.Interfaces;
using NUnit.Framework.Internal;
using NUnit.Framework.Internal.Builders;
using NUnit.Framework.Internal.Commands;
using UnityEngine;

namespace UnityEngine.TestTools
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class UnityTestAttribute : NUnitAttribute, ISimpleTestBuilder, IImplyFixture, IWrapTestMethod
    {
        /// <summary>A test that runs longer than this many frames fails.</summary>
        private const int MaxFrames = 100000;

        public TestMethod BuildFrom(IMethodInfo method, Test suite)
        {
            // The method returns its enumerator, which the command below runs; no result is compared.
            var parameters = new TestCaseParameters(new object[0]) { ExpectedResult = null };
            return new NUnitTestCaseBuilder().BuildTestMethod(method, suite, parameters);
        }

        public TestCommand Wrap(TestCommand command) => new EnumeratorCommand(command.Test);

        private sealed class EnumeratorCommand : TestCommand
        {
            public EnumeratorCommand(Test test) : base(test)
            {
            }

            public override TestResult Execute(TestExecutionContext context)
            {
                var method = ((TestMethod)Test).Method;
                LogAssert.BeginTest();
                try
                {
                    var routine = (IEnumerator)method.Invoke(context.TestObject, new object[0]);
                    if (!EngineLoop.RunToEnd(routine, MaxFrames))
                    {
                        throw new TimeoutException("The test did not end within " + MaxFrames + " frames.");
                    }

                    LogAssert.EndTest();
                    context.CurrentResult.SetResult(ResultState.Success);
                }
                catch (Exception e)
                {
                    context.CurrentResult.RecordException(e is System.Reflection.TargetInvocationException t ? t.InnerException : e);
                }
                finally
                {
                    LogAssert.StopListening();
                }

                return context.CurrentResult;
            }
        }
    }

    public static class LogAssert
    {
        private static readonly List<(LogType type, string message)> expected = new List<(LogType, string)>();
        private static readonly List<string> unexpected = new List<string>();

        /// <summary>While true, logged errors and exceptions do not fail the test.</summary>
        public static bool ignoreFailingMessages { get; set; }

        /// <summary>The test expects this message to be logged; an expected error then does not fail it.</summary>
        public static void Expect(LogType type, string message) => expected.Add((type, message));

        internal static void BeginTest()
        {
            expected.Clear();
            unexpected.Clear();
            ignoreFailingMessages = false;
            Application.logMessageReceived += OnLog;
        }

        internal static void StopListening() => Application.logMessageReceived -= OnLog;

        private static void OnLog(string condition, string stackTrace, LogType type)
        {
            int index = expected.FindIndex(e => e.type == type && e.message == condition);
            if (index >= 0)
            {
                expected.RemoveAt(index);
            }
            else if (!ignoreFailingMessages && (type == LogType.Error || type == LogType.Exception || type == LogType.Assert))
            {
                unexpected.Add(type + ": " + condition);
            }
        }

        internal static void EndTest()
        {
            if (unexpected.Count > 0)
            {
                throw new AssertionException("Unhandled log message: " + unexpected[0]);
            }

            if (expected.Count > 0)
            {
                throw new AssertionException("Expected log did not appear: [" + expected[0].type + "] " + expected[0].message);
            }
        }
    }
}
