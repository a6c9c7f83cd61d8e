/*
 * Runs the network resources manager against a local HTTP server started for each test, whose
 * address is passed through the CONTENT_SERVER_URL environment variable only while the first scene
 * is composed. The first test downloads bundles from an empty cache, waits for a scene to become
 * ready, then restarts without the server and reads the cached bundle, an asset and a scene from
 * it. The second points the manager at a path with no files and expects a DownloadErrorException
 * carrying the 404. ContentServer listens on a port found free by a short-lived TCP probe and
 * answers requests from a background task until it is disposed.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.NetworkResources;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Global
{
    /// <summary>
    /// G2: bundles downloaded from the content server (stubs/ContentServer's bundles, served here by a
    /// listener of the test's own on a free port), cached, and their assets and scenes taken out.
    /// </summary>
    public class NetworkResourcesJobTests : JobTest
    {
        private const string ServerSetting = "CONTENT_SERVER_URL";

        [UnityTest]
        public IEnumerator G2_bundles_download_with_progress_stay_cached_after_a_restart_and_give_an_asset_and_a_scene()
        {
            using (var server = new ContentServer())
            {
                Environment.SetEnvironmentVariable(ServerSetting, server.Url);
                // An empty cache makes the manager download every bundle rather than reuse files
                // from an earlier run.
                NetworkResourcesManager.ClearDownloadedBundles();
                yield return LoadComposed("InitScene");
                // The address only has to be set while the scene is composed; removing it keeps it
                // from reaching later tests.
                Environment.SetEnvironmentVariable(ServerSetting, null);
                var loadSceneManager = Global<ILoadSceneManager>();
                // Right after composition nothing is downloaded, so the scene is not ready and its
                // progress reads 0.
                Assert.That(loadSceneManager.SceneIsReady("TestScene2", out float progress), Is.False);
                Assert.That(progress, Is.EqualTo(0f));
                // Up to ten seconds for the download; progress must end at exactly 1.
                yield return Until(() => loadSceneManager.SceneIsReady("TestScene2", out progress), 10f);
                Assert.That(progress, Is.EqualTo(1f));
            }

            // The server was closed when the using block ended, so everything after the restart
            // can only come from the cache.
            DestroyEverything();
            yield return LoadComposed("InitScene");
            var resources = Global<INetworkResourcesManager>();
            Assert.That(resources.GetContentBundleDownloadedStatus("Test", out float cached, false), Is.True);
            Assert.That(cached, Is.EqualTo(1f));
            Assert.That(resources.GetObjectFromBundle<GameObject>("Test", "TestPrefab").name, Is.EqualTo("TestPrefab"));
            Assert.That(resources.GetSceneFromBundle("TestScene2"), Is.EqualTo("TestScene2"));

            // Taken while the scene's bundles are held for it, the asset outlives the scene's opening.
            var asset = resources.GetObjectFromBundle<GameObject>("Test", "TestPrefab");
            Global<ILoadSceneManager>().LoadSceneAsync("TestScene2");
            yield return WaitForScene("TestScene2");
            // Unity's overloaded != reports whether the asset has been destroyed, not only whether
            // the reference is null.
            Assert.That(asset != null, Is.True);
        }

        [UnityTest]
        public IEnumerator G2_a_failed_download_is_reported_once_as_a_download_error()
        {
            using (var server = new ContentServer())
            {
                // Every file is requested under /unknown, where the server finds nothing and
                // answers 404.
                Environment.SetEnvironmentVariable(ServerSetting, server.Url + "/unknown");
                NetworkResourcesManager.ClearDownloadedBundles();
                yield return LoadComposed("InitScene");
                Environment.SetEnvironmentVariable(ServerSetting, null);
                var resources = Global<INetworkResourcesManager>();
                DownloadErrorException error = null;
                // Polls the status each frame until it throws; the first exception is kept and
                // ends the wait.
                yield return Until(() =>
                {
                    try
                    {
                        resources.GetContentBundleDownloadedStatus("Test");
                    }
                    catch (DownloadErrorException e)
                    {
                        error = e;
                    }

                    return error != null;
                }, 10f);

                Assert.That(error?.DownloadErrorMessage, Does.Contain("404"));
                // After the error the same query returns false instead of throwing again, so the
                // failure is reported only once.
                Assert.That(resources.GetContentBundleDownloadedStatus("Test", false), Is.False);
            }
        }

        /// <summary>
        /// Serves the files of stubs/ContentServer/bundles by name on a free port of this machine; 404 for any other.
        /// </summary>
        private sealed class ContentServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();

            public ContentServer()
            {
                // Port 0 lets the system pick a free port; the probe is stopped at once so
                // HttpListener can bind that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = "http://localhost:" + ((IPEndPoint) probe.LocalEndpoint).Port;
                probe.Stop();
                // HttpListener prefixes must end with a slash.
                listener.Prefixes.Add(Url + "/");
                listener.Start();
                // Serving runs on a thread-pool task, so requests are answered while the test's
                // coroutine waits on the main thread.
                Task.Run(Serve);
            }

            public string Url { get; }

            public void Dispose()
            {
                // Closing the listener ends IsListening, and the pending GetContextAsync then
                // fails, which ends the serve task.
                listener.Close();
            }

            private async Task Serve()
            {
                // Files are looked up in a ContentServer folder next to the running assembly.
                var bundles = Path.Combine(AppContext.BaseDirectory, "ContentServer");
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    // The request path without its slashes becomes a file name in that folder: a
                    // request for /Test reads ContentServer/Test.
                    var file = Path.Combine(bundles, context.Request.Url.AbsolutePath.Trim('/'));
                    // The status is set before any body is written; a missing file gets 404 and an
                    // empty body.
                    context.Response.StatusCode = File.Exists(file) ? 200 : 404;
                    if (File.Exists(file))
                    {
                        await context.Response.OutputStream.WriteAsync(File.ReadAllBytes(file));
                    }

                    context.Response.Close();
                }
            }
        }
    }
}
