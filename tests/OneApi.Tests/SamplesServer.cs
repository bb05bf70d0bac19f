/*
 * Builds the test world once per test class in a fixed order. Environment variables are set before
 * anything reads them, the files and tar.gz archives are made from one small CMake source, and
 * then the Python server starts. The constructor returns only after the server accepts
 * connections. Only then does the archive get the offline folder and the bus get this recorder and
 * a logger, so tests can assume all of these are ready. Dispose stops the server before deleting
 * Root.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using OneApi.Core.Contracts;
using OneApi.Gateways;

namespace OneApi.Tests
{
    /// <summary>
    /// A samples server made for the tests: feeds and sample archives in a temporary folder (with a
    /// space in its name), served by Python's http.server on 127.0.0.1; an offline archive; the
    /// ONEAPI_ROOT folder naming the feed version; the cmake stand-in first on the PATH. Messages sent on
    /// the bus are recorded.
    /// </summary>
    public sealed class SamplesServer : IDisposable, IOneApiMessageConsumer
    {
        /// <summary>
        /// Unique per fixture and containing spaces, so every path handed to a process is quoted.
        /// </summary>
        public string Root { get; } = Path.Combine(Path.GetTempPath(), "oneapi samples " + Guid.NewGuid().ToString("N"));
        public string Offline => Path.Combine(Root, "offline archive");
        public int Port { get; } = FreePort();
        public ConcurrentQueue<IOneApiMessage> Messages { get; } = new ConcurrentQueue<IOneApiMessage>();
        public Guid Id { get; } = Guid.NewGuid();
        private readonly Process server;

        public SamplesServer()
        {
            // These variables are process-wide and are not restored; every later test in the
            // process sees them.
            Environment.SetEnvironmentVariable("LOCALAPPDATA", Path.Combine(Root, "local"));
            Environment.SetEnvironmentVariable("ONEAPI_ROOT", Path.Combine(Root, "oneapi"));
            // The tag names 2099.1, whose web feed is written empty below.
            Write("oneapi/dev-utilities/latest/etc/samples-version-tag.txt", "2099.1\n");
            var repo = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "stubs/cmake/cmake"))) repo = Path.GetDirectoryName(repo);
            Environment.SetEnvironmentVariable("PATH", Path.Combine(repo, "stubs/cmake") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));

            // The cases are a plain IDE/CMake sample, a second category with a different case, an
            // empty path segment and a missing path. One sample targets linux only and one uses a
            // cli builder.
            var feed = new[]
            {
                Sample("VectorAdd", "Samples/VectorAdd", "Toolkit/Get Started/Basic", "windows", "ide,cmake", "Adds two vectors on a GPU"),
                Sample("MatrixMul", "Samples/MatrixMul", "Toolkit/Graph//Dense", "Windows", "cmake", "Multiplies matrices", "toolkit/Get Started/Basic"),
                Sample("NoPath", null, "Toolkit/Graph", "windows", "ide", "A sample without a path"),
                Sample("LinuxOnly", "Samples/LinuxOnly", "Toolkit/Graph", "linux", "cmake", "Linux only"),
                Sample("CliOnly", "Samples/CliOnly", "Toolkit/Graph", "windows", "cli,ide", "Command line only"),
            };
            Write("web/latest/cpp.json", JsonConvert.SerializeObject(feed));
            // Empty feed for the tagged version; broken is truncated JSON; sync lists only the
            // first two samples.
            Write("web/2099.1/cpp.json", "");
            Write("web/broken/cpp.json", "[{ \"path\": ");
            Write("web/sync/cpp.json", JsonConvert.SerializeObject(feed.Take(2)));
            Write("source/CMakeLists.txt", "cmake_minimum_required(VERSION 3.4)\nproject(Sample CXX)\nadd_executable(sample src/main.cpp)\n");
            Write("source/src/main.cpp", "int main() { return 0; }\n");
            Write("source/README.md", "# Sample\n");
            foreach (var folder in new[] { "web/latest", "web/sync", "offline archive" })
            {
                foreach (var name in new[] { "VectorAdd", "MatrixMul" })
                {
                    // The offline folder gets VectorAdd only, leaving MatrixMul for the sync test
                    // to download.
                    if (folder == "offline archive" && name == "MatrixMul") continue;
                    Directory.CreateDirectory(Path.Combine(Root, folder, "Samples", name));
                    // Each archive packs the whole source folder (-C source .), so every sample
                    // unpacks to CMakeLists.txt, src/main.cpp and README.md.
                    Run("tar", $"-czf \"{Path.Combine(Root, folder, "Samples", name, "cpp.tar.gz")}\" -C \"{Path.Combine(Root, "source")}\" .");
                }
            }
            // The offline feed lists VectorAdd only.
            Write("offline archive/cpp.json", JsonConvert.SerializeObject(feed.Take(1)));

            // Serves Root/web only; standard output and error are redirected and read in the
            // background so the server is not blocked by full pipes.
            server = Process.Start(new ProcessStartInfo("python3", $"-m http.server {Port} --bind 127.0.0.1 --directory \"{Path.Combine(Root, "web")}\"")
            {
                UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true
            });
            server.BeginErrorReadLine();
            server.BeginOutputReadLine();
            // Polls every 100 ms and gives up after about 10 s.
            for (var tries = 0; !Accepts(Port); tries++)
            {
                if (tries > 100) throw new Exception("The samples server did not start.");
                Thread.Sleep(100);
            }
            // The archive gets the offline folder here, before any test asks for it.
            SamplesArchive.GetInstance(new DirectoryInfo(Offline));
            // Registered as a consumer so each message sent on the bus lands in Messages.
            MessageService.Instance.Register(this);
            MessageService.Instance.Register(new OneApiLogger());
        }

        public Uri Url(string path) => new Uri($"http://127.0.0.1:{Port}/{path}");

        public static int FreePort()
        {
            // Port 0 lets the system pick a free port; stopping the listener releases it for the
            // caller.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Consume(IOneApiMessage message) => Messages.Enqueue(message);

        public Task ConsumeAsync(IOneApiMessage message)
        {
            Consume(message);
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            // Waits for the exit so the process is gone before the folder it serves is deleted.
            server.Kill();
            server.WaitForExit();
            Directory.Delete(Root, true);
        }

        private static object Sample(string name, string path, string category, string os, string builder, string description, string other = null)
        {
            // The optional other value adds a second category, as MatrixMul has.
            var categories = other == null ? new[] { category } : new[] { category, other };
            // Json.NET writes this anonymous object with its member names as keys; a null path is
            // written as "path": null.
            return new
            {
                path,
                example = new
                {
                    name, categories, description, os = new[] { os }, builder = builder.Split(','),
                    sample_readme_uri = "https://samples.test/" + name, toolchain = new[] { "dpcpp" }
                }
            };
        }

        private void Write(string path, string text)
        {
            var file = Path.Combine(Root, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
        }

        private static void Run(string program, string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
                // A nonzero exit code fails fixture setup, and every test in the class fails with
                // it.
                if (process.ExitCode != 0) throw new Exception(program + " failed");
            }
        }

        private static bool Accepts(int port)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    // A connection means something listens on the port; a refusal raises
                    // SocketException and gives false.
                    client.Connect(IPAddress.Loopback, port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
