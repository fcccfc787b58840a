/*
 * Hands frames delivered through OnFrame over to a texture the game can draw. ClassicSharpBridge
 * keeps the newest BGRA frame in a lock-guarded buffer with a version counter, and redirects the
 * loading of OpenTK to the assets folder. ClassicSharpTexture owns a bridge, polls it with
 * TryGetFrame, and uploads each new frame into a pTexture, recreating the texture when the size
 * changes. Start comes before polling, and Stop or Dispose releases the thread, the texture and
 * the resolver hook.
 */
using System;
using System.IO;
using System.Threading;
using System.Reflection;

using Microsoft.Xna.Framework;

using osu.Graphics;
using osu.GameplayElements.Beatmaps;
using osu.Graphics.Skinning;
using osu;

namespace osu.GameModes.Play.Rulesets.Minecraft
{
    public class ClassicSharpBridge : System.IDisposable {
        /// <summary>
        /// Guards _latest, _w, _h and _version together, so a reader never sees one frame paired
        /// with another frame's size or version.
        /// </summary>
        readonly object _lock = new object();

        Thread _thread;
        /// <summary>
        /// Read and written from both the caller's thread and the worker thread, hence volatile. It
        /// stops Start from launching a second thread while one is running.
        /// </summary>
        volatile bool _running;

        Microsoft.Xna.Framework.Game _cs;                 // hosted game instance

        // latest completed frame
        byte[] _latest;
        int _w, _h;
        int _version;            // increments per frame

        ResolveEventHandler _resolver;
        string _assetsFolder;


        public void Start(string assetsFolder, int width, int height) {
            _assetsFolder = assetsFolder;

            // Register the assembly resolver handler before anything else, as it should be available even when
            // Classic Sharp itself has not been started
            _resolver = new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            AppDomain.CurrentDomain.AssemblyResolve += _resolver;

            if (_running) return;
            _running = true;

            _thread = new Thread(() => {
                try {
                }
                finally {
                    _running = false;
                    _cs = null;
                }
            }) { IsBackground = true };

            // The worker is a background thread in a single-threaded apartment, so it does not
            // keep the process alive at exit.
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.Start();
        }


        /// <summary>
        /// Asks the hosted game to exit, then waits at most 500 ms for the thread and drops the
        /// references either way. Errors from both steps are ignored, and the resolver is unhooked
        /// last.
        /// </summary>
        public void Stop()
        {
            _running = false;

            try {
                if (_cs != null)
                    _cs.Exit();
            } catch {}

            try {
                if (_thread != null && _thread.IsAlive)
                    _thread.Join(500);
            } catch {}

            _cs = null;
            _thread = null;

            if (_resolver != null)
                AppDomain.CurrentDomain.AssemblyResolve -= _resolver;
            _resolver = null;
        }


        /// <summary>
        /// Copies the incoming frame, so the caller may reuse its own buffer. The stored buffer is
        /// reallocated only when the byte length changes, and each call increments the version that
        /// readers compare against.
        /// </summary>
        void OnFrame(byte[] bgra, int w, int h) {
            lock (_lock) {
                if (_latest == null || _latest.Length != bgra.Length)
                    _latest = new byte[bgra.Length];
                Buffer.BlockCopy(bgra, 0, _latest, 0, bgra.Length);
                _w = w; _h = h;
                _version++;
            }
        }


        /// <summary>
        /// Returns false, leaving dest as it is, when no frame exists yet or the version equals
        /// lastSeenVersion. Example: with lastSeenVersion 0 and three frames delivered, it copies
        /// the newest frame and sets lastSeenVersion to 3. It then returns false until another
        /// frame arrives.
        /// </summary>
        public bool TryGetFrame(ref byte[] dest, out int w, out int h, ref int lastSeenVersion) {
            w = 0; h = 0;
            lock (_lock) {
                if (_latest == null)
                    return false;

                if (_version == lastSeenVersion)
                    return false;

                if (dest == null || dest.Length != _latest.Length)
                    dest = new byte[_latest.Length];

                Buffer.BlockCopy(_latest, 0, dest, 0, _latest.Length);

                w = _w;
                h = _h;
                lastSeenVersion = _version;

                return true;
            }
        }


        // Called whenever an assembly is resolved
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args) {
            // Only OpenTK requests with no version or major version 0 are redirected to the copy
            // in the assets folder. A failed load, and every other assembly, returns null, so the
            // runtime's normal resolution failure stands.
            AssemblyName assemName = new AssemblyName(args.Name);

            if(assemName.Name == "OpenTK") { // The desired assembly is OpenTK
                if(assemName.Version == null || assemName.Version.Major == 0) { // The version is unknown
                    string path = Path.Combine(_assetsFolder, "OpenTK.dll");

                    if(File.Exists(path)) { // OpenTK exists in Classic Sharp plugin assets
                        try {
                            return Assembly.LoadFrom(path); // Load the Classic Sharp copy of OpenTK
                        } catch(Exception) {
                            // OpenTK could not be loaded, it's not the right version maybe
                        }
                    }
                }
            }

            // If the assembly can't be resolved, resolve it to null
            return null;
        }

        public void Dispose() {
            Stop();
        }
    }

    internal class ClassicSharpTexture : IDisposable
    {
        private pTexture _tex;
        private byte[] _scratch;
        private int _w;
        private int _h;
        private int _ver;

        public pTexture Texture
        {
            get
            {
                return _tex;
            }
        }

        public void Start(string csAssetsFolder, int initialW, int initialH) {
            _bridge.Start(csAssetsFolder, initialW, initialH);
        }

        /// <summary>
        /// Resetting _ver to 0 makes the next poll after a restart copy whatever frame the bridge
        /// holds.
        /// </summary>
        public void Stop() {
            _bridge.Stop();

            if (_tex != null)
                _tex.Dispose();
            _tex = null;

            _scratch = null;
            _w = _h = 0;
            _ver = 0;
        }

        /// <summary>
        /// Returns true only when a new frame was uploaded. When there is no texture or the size
        /// changed, the old texture is disposed and a new one is built from the scratch bytes;
        /// otherwise SetData overwrites the existing one.
        /// </summary>
        public bool UpdateTexture()
        {
            int iw, ih;

            if (!_bridge.TryGetFrame(ref _scratch, out iw, out ih, ref _ver))
                return false;

            pTexture t = _tex;
            if (t == null || _w != iw || _h != ih) {
                if (t != null) t.Dispose();
                _tex = pTexture.FromRawBytes(_scratch, iw, ih, true);
                _w = iw; _h = ih;
            } else {
                _tex.SetData(_scratch);
            }

            return true;
        }

        /// <summary>
        /// Stop already stops the bridge, so the bridge's Dispose, which calls Stop again, has
        /// nothing left to release.
        /// </summary>
        public void Dispose() {
            Stop();
            _bridge.Dispose();
        }

        private readonly ClassicSharpBridge _bridge = new ClassicSharpBridge();
    }
}
