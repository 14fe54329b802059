/*
 * Runs RegisterSvrLib as a separate Mono process from a new temporary folder that holds only its
 * copied executable, so the server library cannot be found next to it. The test checks that the
 * program reports both the failed type library registration and the missing library, yet still
 * exits with code 0.
 */
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace GarvefenFM.Tests
{
    public class RegisterSvrLibTests
    {
        [Fact]
        public void RegisterStopsWhenServerLibraryIsMissing()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string exe = Path.Combine(dir, "RegisterSvrLib.exe");
            File.Copy(typeof(RegisterSvrLib.Reg).Assembly.Location, exe);

            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.StandardOutputEncoding = Encoding.UTF8;
            // MONO_IOMAP=all makes Mono resolve file paths regardless of letter case and separator
            // style.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(info))
            {
                // One empty line on standard input keeps a read from the console from blocking the
                // run.
                process.StandardInput.WriteLine();
                // All output is read before WaitForExit, so a full output pipe cannot stall the
                // child process; the wait is capped at 60 seconds.
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                Assert.Contains("Ошибка при регистрации библиотеки типов Planing.tlb", output);
                Assert.Contains("Сборка Garvefen.FM.ServerLibrary.dll не найдена.", output);
                Assert.Equal(0, process.ExitCode);
            }
        }
    }
}
