/*
 * Runs a named pipe server that lets one external process query the editor's live state. A
 * connection callback on a background thread reads whole pipe messages and pushes them onto a
 * shared queue. HandleQueuedMessages, when called, drains that queue, decodes a leading message
 * type and writes one binary reply per request. Replies are built with BinaryWriter, so numbers
 * are little-endian, bools take one byte and strings carry a length prefix. Any failure while
 * answering closes the pipe, and the reading side then disposes it and creates a fresh one for the
 * next client.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Graphics;
using osu.Audio;
using osu.GameModes.Edit;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.Helpers;
using osu.Input;
using osu_common;
using osu_common.Helpers;

namespace osu
{
    public class MTIPCServer
    {
        /// <summary>
        /// The single live pipe. createServer replaces it after every disconnect or error, so code
        /// must not keep a reference to an old instance.
        /// </summary>
        static NamedPipeServerStream server;
        /// <summary>
        /// Set by the reply side when answering fails and read by the reading loop, which rethrows
        /// it to take the restart path.
        /// </summary>
        static Exception handlingException;

        /// <summary>
        /// Complete raw requests, filled by clientHandler and emptied by HandleQueuedMessages; each
        /// one starts with a 32-bit message type.
        /// </summary>
        static Queue<byte[]> msgQueue = new Queue<byte[]>();

        public static void Start()
        {
            createServer();
        }

        public static void HandleQueuedMessages()
        {
            // Without a connected client there is nowhere to send replies, so the method returns
            // without touching the queue.
            if (server == null || !server.IsConnected) return;

            try
            {
                while (true)
                {
                    byte[] msgBytes;
                    lock (msgQueue)
                    {
                        if (msgQueue.Count == 0) break;
                        msgBytes = msgQueue.Dequeue();
                    }

                    using (BinaryReader reader = new BinaryReader(new MemoryStream(msgBytes)))
                    using (BinaryWriter ret = new BinaryWriter(new MemoryStream()))
                    {
                        // The first four bytes select the request. No case reads anything more, so
                        // any extra bytes are ignored.
                        var msgType = (MTIPC.IpcCommon.MessageType)reader.ReadUInt32();

                        // Once the editor is gone, no request about it can be answered. Closing the
                        // pipe makes the reading loop exit or fail, and either way it creates a new
                        // server, which also clears the queue.
                        if (Editor.Instance == null && msgType != MTIPC.IpcCommon.MessageType.Handshake && msgType != MTIPC.IpcCommon.MessageType.IsEditing)
                        {
                            server.Close();
                            return;
                        }

                        switch (msgType)
                        {
                            case MTIPC.IpcCommon.MessageType.Handshake:
                                NotificationManager.ShowMessage("MTIPC connected!", Color.Green, 1000, null);
                                // A fixed integer reply that lets the client confirm it reached
                                // this server.
                                ret.Write(1337);
                                break;
                            case MTIPC.IpcCommon.MessageType.IsEditing:
                                ret.Write(GameBase.RunningGameMode is Editor && Editor.Instance != null);
                                break;
                            case MTIPC.IpcCommon.MessageType.GameConstants:
                                ret.Write(HitObjectManager.HitObjectRadius);
                                ret.Write(HitObjectManager.StackOffset);
                                break;
                            case MTIPC.IpcCommon.MessageType.BeatmapInfo:
                                Beatmap bm = Editor.Instance.hitObjectManager.Beatmap;
                                // Sends the folder relative to the songs directory when it lies
                                // inside it. For example, with songs directory C:\Songs and folder
                                // C:\Songs\123 Map, stripping gives \123 Map and trimming gives
                                // 123 Map. Folders elsewhere keep their full path, trimmed only of
                                // outer separators.
                                string path = GeneralHelper.PathSanitise(bm.ContainingFolderAbsolute);
                                if (path.StartsWith(BeatmapManager.SongsDirectory))
                                    path = path.Substring(BeatmapManager.SongsDirectory.Length);
                                path = path.Trim(Path.DirectorySeparatorChar);

                                // The field order here is the wire format, so reordering or adding
                                // fields needs the same change in the client's reader.
                                ret.Write(bm.DifficultySliderMultiplier);
                                ret.Write(bm.DifficultySliderTickRate);
                                ret.Write(bm.DifficultyApproachRate);
                                ret.Write(bm.DifficultyCircleSize);
                                ret.Write(bm.DifficultyHpDrainRate);
                                ret.Write(bm.DifficultyOverall);
                                ret.Write(path);
                                ret.Write(bm.Filename);
                                ret.Write(bm.PreviewTime);
                                ret.Write(bm.StackLeniency);
                                ret.Write(bm.TimelineZoom);
                                break;
                            case MTIPC.IpcCommon.MessageType.Bookmarks:
                                var bookmarks = HitObjectManager.Bookmarks;
                                // The count goes first so the client knows how many ints follow;
                                // an empty list writes just 0.
                                ret.Write(bookmarks.Count);
                                foreach (int bookmark in bookmarks)
                                    ret.Write(bookmark);
                                break;
                            case MTIPC.IpcCommon.MessageType.TimingPoints:
                                var timingPoints = Editor.Instance.hitObjectManager.Beatmap.TimingPoints;
                                ret.Write(timingPoints.Count);
                                foreach (var point in timingPoints)
                                {
                                    ret.Write(point.beatLength);
                                    ret.Write(point.offset);
                                    ret.Write((int)point.customSamples);
                                    ret.Write((int)point.sampleSet);
                                    ret.Write((int)point.timeSignature);
                                    ret.Write(point.volume);
                                    ret.Write((int)point.effectFlags);
                                    ret.Write(point.timingChange);
                                }
                                break;
                            case MTIPC.IpcCommon.MessageType.HitObjects:
                                // Every object uses writeObject's layout, whose length depends on
                                // the object's kind, so the client must parse each object fully to
                                // find the next.
                                var hitObjects = Editor.Instance.hitObjectManager.hitObjects;
                                ret.Write(hitObjects.Count);
                                foreach (var hitObject in hitObjects)
                                {
                                    writeObject(ret, hitObject);
                                }
                                break;
                            case MTIPC.IpcCommon.MessageType.ReadClipboard:
                                throw new NotImplementedException("ReadClipboard");
                            case MTIPC.IpcCommon.MessageType.NewSelectedObjects:
                                var selectedObjects = Editor.Instance.Compose.selectedObjects;
                                ret.Write(selectedObjects.Count);
                                foreach (var obj in selectedObjects)
                                {
                                    writeObject(ret, obj);
                                }
                                break;
                            case MTIPC.IpcCommon.MessageType.NewHoverObject:
                                var hoverObject = Editor.Instance.Compose.hoveredObject;
                                // A presence flag precedes the object; when nothing is hovered,
                                // only false is written.
                                ret.Write(hoverObject != null);
                                if (hoverObject != null)
                                    writeObject(ret, hoverObject);
                                break;
                            case MTIPC.IpcCommon.MessageType.NewSliderCircle:
                                var sliderCircle = Editor.Instance.Compose.sliderPlacementCircle;
                                ret.Write(sliderCircle != null);
                                if (sliderCircle != null)
                                    writeObject(ret, sliderCircle);
                                break;
                            case MTIPC.IpcCommon.MessageType.WindowTitle:
                                ret.Write(Process.GetCurrentProcess().MainWindowTitle);
                                break;
                            case MTIPC.IpcCommon.MessageType.NewBeatSnapDivisor:
                                ret.Write(Editor.beatSnapDivisor);
                                break;
                            case MTIPC.IpcCommon.MessageType.GetTime:
                                // Time holds the universal offset already.
                                ret.Write(AudioEngine.Time);
                                break;
                            case MTIPC.IpcCommon.MessageType.NewGridSize:
                                throw new NotImplementedException("GridSize");
                            case MTIPC.IpcCommon.MessageType.NewDistanceSpacing:
                                throw new NotImplementedException("DistanceSpacing");
                            case MTIPC.IpcCommon.MessageType.NewComposeTool:
                                throw new NotImplementedException("ComposeTool");
                            case MTIPC.IpcCommon.MessageType.NewSnapPosition:
                                throw new NotImplementedException("SnapPosition");
                            default:
                                throw new InvalidOperationException("bad msgType");
                        }

                        // The reply goes out in one Write, which message mode delivers to the
                        // client as a single message.
                        var resBytes = ((MemoryStream)ret.BaseStream).ToArray();
                        server.Write(resBytes, 0, resBytes.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                // Stored for clientHandler, which rethrows it once its blocked read returns.
                // Closing the pipe also ends the current connection.
                handlingException = ex;
                server.Close();
            }
        }

        static void createServer()
        {
            try
            {
                // Message mode keeps request boundaries, a single instance allows one client at a
                // time, and asynchronous mode allows the wait below.
                server = new NamedPipeServerStream("mtipc", PipeDirection.InOut, 1, PipeTransmissionMode.Message, PipeOptions.Asynchronous);
                // Drops requests left over from an earlier client so a new client is not answered
                // with them.
                lock (msgQueue) msgQueue.Clear();
                // Returns at once; clientHandler runs on a pool thread when a client connects.
                server.BeginWaitForConnection(clientHandler, null);
            }
            catch { }
        }

        /// <summary>
        /// Runs for the whole life of one connection, blocking on reads. It always ends by creating
        /// a new server, whether the client left or something failed.
        /// </summary>
        static void clientHandler(IAsyncResult ar)
        {
            try
            {
                server.EndWaitForConnection(ar);

                // Requests larger than the buffer arrive across several reads. A 2500-byte message
                // comes as 1024, 1024 and 452 bytes and is queued only after the third read, when
                // IsMessageComplete turns true.
                byte[] buf = new byte[1024];
                List<byte> msg = new List<byte>();

                while (server.IsConnected)
                {
                    int bytesRead = server.Read(buf, 0, buf.Length);
                    msg.AddRange(buf.Take(bytesRead));

                    if (server.IsMessageComplete)
                    {
                        lock (msgQueue) msgQueue.Enqueue(msg.ToArray());
                        msg.Clear();
                    }

                    // Checked after each read, so a failure on the reply side surfaces here only
                    // after the next read returns.
                    if (handlingException != null)
                    {
                        throw handlingException;
                    }
                }

                // On a normal disconnect, the old pipe is released and a new one waits for the
                // next client.
                server.Dispose();
                createServer();
            }
            catch (Exception ex)
            {
                // Cleared first so the next connection does not rethrow the old failure.
                handlingException = null;
                NotificationManager.ShowMessage($"MTIPC died due to {ex.GetType().Name}, restarting server");
                server.Dispose();
                createServer();
            }
        }

        /// <summary>
        /// Writes one object in a fixed order. The first fifteen values are common to every object,
        /// and sliders append a variable tail.
        /// </summary>
        private static void writeObject(BinaryWriter ret, HitObject obj)
        {
            // Non-slider objects send 0 for the length here and 1 for the repeat count below, so
            // the common fields keep one layout.
            ret.Write((obj as SliderOsu)?.sliderLength ?? 0);
            ret.Write(obj.StartTime);
            ret.Write(obj.EndTime);
            // Packs the type flags together with the low three bits of the combo colour offset,
            // placed in bits 4 to 6. For type 2 with offset 13: 13 & 7 = 5, 5 << 4 = 80, and 2 |
            // 80 = 82.
            ret.Write((int)obj.Type | (obj.ComboColourOffset & 7) << 4);
            ret.Write((int)obj.SoundType);
            ret.Write((obj as SliderOsu)?.sliderRepeatCount ?? 1);
            ret.Write(obj.Position.X);
            ret.Write(obj.Position.Y);
            // A missing sample file is sent as an empty string, since BinaryWriter rejects a null
            // string.
            ret.Write(obj.SampleFile == null ? "" : obj.SampleFile);
            ret.Write(obj.SampleVolume);
            ret.Write((int)obj.SampleSet);
            ret.Write((int)obj.SampleSetAdditions);
            ret.Write(obj.Selected);
            ret.Write(obj.BasePosition.X);
            ret.Write(obj.BasePosition.Y);
            if (obj is SliderOsu slider)
            {
                ret.Write(slider.unifiedSoundAddition);
                ret.Write(slider.curveLength);
                ret.Write((int)slider.CurveType);
                ret.Write(slider.EndPosition.X);
                ret.Write(slider.EndPosition.Y);
                // The count goes first, then an X and a Y for each control point.
                ret.Write(slider.sliderCurvePoints.Count);
                foreach (var curvePoint in slider.sliderCurvePoints)
                {
                    ret.Write(curvePoint.X);
                    ret.Write(curvePoint.Y);
                }
                // The per-node sound lists follow only when the unified flag written above is
                // false, so the client must branch on that flag to parse the rest.
                if (!slider.unifiedSoundAddition)
                {
                    ret.Write(slider.SoundTypeList.Count);
                    foreach (var t in slider.SoundTypeList)
                    {
                        ret.Write((int)t);
                    }
                    ret.Write(slider.SampleSetList.Count);
                    foreach (var sampleSet in slider.SampleSetList)
                    {
                        ret.Write((int)sampleSet);
                    }
                    ret.Write(slider.SampleSetAdditionList.Count);
                    foreach (var sampleSet in slider.SampleSetAdditionList)
                    {
                        ret.Write((int)sampleSet);
                    }
                }
            }
        }
    }
}
