/*
 * Each test writes a fresh model folder of five JSON files, runs BeamCalculator.exe on it under
 * mono, and reads back Frame.results. Only the Section and Load contents and the StructuralType
 * change between tests. The assertions check how many result lines come out and what they say.
 */
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace TestApp
{
    public class BeamCalculatorTests
    {
        // Writes a model folder as the host exports it, runs the program on it as the host does and
        // returns the lines of the .results file.
        static string[] Run(string sections, string load, int type)
        {
            // Each call gets its own random parent folder, so repeated or parallel runs never read
            // each other's results.
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Frame");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "Places.json"), "{ \"Section\": " + sections + " }");
            File.WriteAllText(Path.Combine(dir, "Load.json"), "{ \"Load\": " + load + " }");
            File.WriteAllText(Path.Combine(dir, "CrossSection.json"), "{ \"CrossSection\": { \"@Material\": \"S235\", \"Chars\": { \"A\": 0.01 } } }");
            File.WriteAllText(Path.Combine(dir, "1DMemberInfo.json"), "{ \"Member\": { \"Length\": 5, \"StructuralType\": " + type + " } }");
            File.WriteAllText(Path.Combine(dir, "Materials.json"), "{ \"Material\": { \"EC\": { \"UnitMass\": 7850, \"E\": 210000, \"G\": 81000, \"fy\": 235, \"fu\": 360 } } }");
            // The folder path is passed with backslashes, and MONO_IOMAP=all lets mono map such
            // Windows-style paths onto the Unix file system.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "BeamCalculator.exe") + "\" \"" + dir.Replace('/', '\\') + "\"") { UseShellExecute = false };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(start))
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
            var bytes = File.ReadAllBytes(Path.Combine(dir, "Frame.results"));
            // The file must begin with the UTF-16 little-endian byte order mark. Decoding skips
            // those two bytes, and empty entries are dropped on the CRLF split so a trailing
            // newline adds no line.
            Assert.Equal(new byte[] { 0xFF, 0xFE }, new[] { bytes[0], bytes[1] });
            return Encoding.Unicode.GetString(bytes, 2, bytes.Length - 2).Split(new[] { "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void WritesOneLinePerSectionAndLoadCase()
        {
            // Two sections times two load cases give four lines; the first is section 0, case 0,
            // and 392.5 equals 7850 × 0.01 × 5.
            var lines = Run("[{}, {}]", "[{}, {}]", 1);
            Assert.Equal(4, lines.Length);
            Assert.Equal("(:Res :S 0 :C 0 :V 392.5;7850;0.01;210000;81000;235;360;0; :VS \"Beam\"; :EWN EWN.xml|W/01; )", lines[0]);
        }

        [Theory]
        [InlineData(2, "Column")]
        [InlineData(3, "General")]
        public void NamesTheElementTypeFromStructuralType(int type, string name)
        {
            // StructuralType 1 yields Beam in the test above; 2 and 3 are checked here.
            Assert.EndsWith("; :VS \"" + name + "\"; :EWN EWN.xml|W/01; )", Run("[{}]", "[{}]", type)[0]);
        }

        [Fact]
        public void SingleSectionAndLoadObjectsCountAsOne()
        {
            // A bare object instead of an array still yields exactly one line.
            Assert.Single(Run("{}", "{}", 1));
        }

        [Fact]
        public void NoSectionsGiveNoLines()
        {
            // An empty section array gives no lines even with a load present, and the process
            // still exits with 0.
            Assert.Empty(Run("[]", "[{}]", 1));
        }
    }
}
