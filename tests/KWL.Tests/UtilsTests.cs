/*
 * Checks the utility helpers one at a time. They cover logging to standard error, calling generic
 * methods by name with runtime type arguments, byte and bit helpers, stream, collection and path
 * helpers, file and folder helpers, an atomic flag and the exception identifier formatter.
 * CaptureError is internal and static, so other test classes in the assembly can call it as well.
 * Formatter registration and the console are process-wide.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Threading.Tasks;
using Prinemex.PCL.Core.Utils;
using Xunit;

// The app, the core and the stand-ins keep process-wide state (the IoC container, the device, the
// console), so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KWL.Tests
{
    public class UtilsTests
    {
        /// <summary>
        /// Swaps Console.Error for a StringWriter and restores the previous writer in finally, even
        /// when action throws. Returns everything written in the meantime.
        /// </summary>
        internal static string CaptureError(Action action)
        {
            var previous = Console.Error;
            var writer = new StringWriter();
            Console.SetError(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetError(previous);
            }
            return writer.ToString();
        }

        [Fact]
        public void LogExtensionsWriteLevelFileLineMemberMessageAndException()
        {
            var output = CaptureError(() =>
            {
                // The expected line includes the calling file's name, a line number and the
                // calling member's name, besides the level and the message.
                this.InfoLog("started");
                // With a null message and an exception, the output is expected to contain "Error
                // (" and a "--> type: message" line.
                this.ErrorLog(null, new InvalidOperationException("broken"));
            });

            // The numbers are matched only as digits, since their values vary.
            Assert.Matches(@"Info \(\d+\): UtilsTests\.cs\(\d+\):LogExtensionsWriteLevelFileLineMemberMessageAndException - started", output);
            Assert.Contains("Error (", output);
            Assert.Contains("--> System.InvalidOperationException: broken", output);
        }

        public class Target
        {
            /// <summary>
            /// Two overloads share a name and differ only in generic arity. CallGenericMethod must
            /// pick the one whose type-parameter count matches the types it is given.
            /// </summary>
            public string Describe<T>(string prefix) => prefix + typeof(T).Name;
            public string Describe<T, U>(string prefix) => prefix + typeof(T).Name + typeof(U).Name;
            public Type Of<T>() => typeof(T);
        }

        [Fact]
        public void GenericMethodIsCalledByNameWithRuntimeTypesAndUnknownNamesAreRefused()
        {
            var target = new Target();

            // One type and one argument: Describe<int>("x:") gives "x:Int32".
            Assert.Equal("x:Int32", target.CallGenericMethod<string>("Describe", typeof(int), "x:"));
            // Two types give "y:" + "String" + "Byte".
            Assert.Equal("y:StringByte", target.CallGenericMethod<string>("Describe", new[] { typeof(string), typeof(byte) }, new object[] { "y:" }));
            // Type arguments of the same simple name ("List`1") get methods of their own.
            Assert.Equal(typeof(System.Collections.Generic.List<int>), target.CallGenericMethod<Type>("Of", typeof(System.Collections.Generic.List<int>)));
            Assert.Equal(typeof(System.Collections.Generic.List<string>), target.CallGenericMethod<Type>("Of", typeof(System.Collections.Generic.List<string>)));
            // An unknown method name and an empty type list both throw ArgumentException.
            Assert.Throws<ArgumentException>(() => target.CallGenericMethod<string>("Missing", typeof(int), "x"));
            Assert.Throws<ArgumentException>(() => target.CallGenericMethod<string>("Describe", new Type[0], new object[] { "x" }));
        }

        [Fact]
        public void ByteHelpersPadConvertAndChangeBits()
        {
            // Pads at the front up to the requested length.
            Assert.Equal(new byte[] { 0, 0, 0xAB }, new byte[] { 0xAB }.ZeroPadLeft(3));
            // Each byte is written as eight bits, most significant first, joined by '-'. 5 gives
            // 00000101 and 255 gives 11111111.
            Assert.Equal("00000101-11111111", new byte[] { 5, 255 }.ToBitString());
            Assert.Equal("0A-FF", new byte[] { 0x0A, 0xFF }.ToHexByteString());
            // Null gives an empty string rather than an exception.
            Assert.Equal(string.Empty, ((byte[])null).ToHexByteString());
            // Bit indexes count from the least significant bit. Setting bit 1 of 0101 gives 0111,
            // unsetting bit 2 gives 0001, and toggling bit 0 gives 0100.
            Assert.Equal(0b0111, ((byte)0b0101).ChangeBit(1, ByteExtensions.BitChangeMode.Set));
            Assert.Equal(0b0001, ((byte)0b0101).ChangeBit(2, ByteExtensions.BitChangeMode.Unset));
            Assert.Equal(0b0100, ((byte)0b0101).ChangeBit(0, ByteExtensions.BitChangeMode.Toogle));
        }

        [Fact]
        public void StreamsAreReadWholeAndCollectionsAndPathsAreHandled()
        {
            var stream = new MemoryStream(Encoding.UTF8.GetBytes("héllo"));
            // Position 3 lies just after "hé", since "é" takes two bytes. ReadFully still returns
            // all six bytes, so it reads from the start.
            stream.Position = 3;
            Assert.Equal(Encoding.UTF8.GetBytes("héllo"), stream.ReadFully());
            Assert.Equal("héllo", new MemoryStream(Encoding.UTF8.GetBytes("héllo")).Stringify());

            Assert.True(((int[])null).IsNullOrEmpty());
            Assert.True(new int[0].IsNullOrEmpty());
            Assert.False(new[] { 1 }.IsNullOrEmpty());

            Assert.Equal("sqlite.db", "/data/app/sqlite.db".LastPathComponent());
            // Both '/' and '\' count as separators, and a string without either is returned as it
            // is.
            Assert.Equal("Logger.cs", @"C:\src\Logger.cs".LastPathComponent());
            Assert.Equal("plain", "plain".LastPathComponent());
            // The trailing slash of the base is not doubled.
            Assert.Equal("/data/app/sqlite.db", "/data/app/".AddPathComponent("sqlite.db"));
        }

        [Fact]
        public async Task FileAndFolderHelpersFindTheirFolderNameAndLines()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            // Two lines, each ending in "\n". The expected count is 2, so the final newline does
            // not add an empty third line.
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "a\nb\n");
            var file = await PCLStorage.FileSystem.Current.GetFileFromPathAsync(Path.Combine(dir, "notes.txt"));

            Assert.Equal(2, await file.LineCount());
            Assert.Equal("notes.txt", file.LastPathComponent());
            var folder = await file.ContainingFolder();
            Assert.Equal(dir, folder.Path);
            Assert.Equal(Path.GetFileName(dir), folder.LastPathComponent());
            // ContainingFolder also works on a folder and gives its parent.
            Assert.Equal(Path.GetDirectoryName(dir), (await folder.ContainingFolder()).Path);
        }

        [Fact]
        public async Task AtomicBooleanLetsOnlyOneCallerSwitchIt()
        {
            var flag = new AtomicBoolean(false);
            // Ten tasks race to switch the flag from false to true.
            var results = await Task.WhenAll(new Func<bool>[10].Select(_ => Task.Run(() => flag.CompareAndSet(false, true))));

            // Exactly one CompareAndSet call may succeed.
            Assert.Single(results, r => r);
            Assert.True(flag.Value);
        }

        [Fact]
        public void ExceptionIdentifiersUseTheRegisteredFormatterForTheExactType()
        {
            // Registered for the exact type, with prefix "NET" and a formatter that returns the
            // exception's message.
            BusinessResultExceptionIdentifierFormatter.RegisterIdentifierFormatter<TimeoutException>(
                typeof(TimeoutException), "NET", e => e.Message);

            // The prefix and the formatter output are joined with '.'.
            Assert.Equal("NET.late", BusinessResultExceptionIdentifierFormatter.Format(new TimeoutException("late")));
            // A type that was never registered, and a null exception, both give "Unknown".
            Assert.Equal("Unknown", BusinessResultExceptionIdentifierFormatter.Format(new Exception("other")));
            Assert.Equal("Unknown", BusinessResultExceptionIdentifierFormatter.Format(null));
        }
    }
}
