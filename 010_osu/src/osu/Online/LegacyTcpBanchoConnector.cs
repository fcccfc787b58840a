/*
 * Implements a Bancho connector over a plain TCP socket. Connect opens a client to the configured
 * host and port, sets socket options, wraps the stream in a writer and tells BanchoClient the
 * connection is open. Poll, called repeatedly, closes the connection once the socket reports it is
 * no longer connected. Otherwise, when data is waiting, it hands the network stream to
 * BanchoClient to read a packet. The Send overloads write text, a memory stream or a byte array
 * and flush. Close queues a disconnect, and Dispose closes the socket and drops the client and
 * writer.
 */
using System;
using System.IO;
using System.Net.Sockets;
using GeckoEngine;
using GeckoEngine.Networking.Connectors;
using Microsoft.Xna.Framework;
using osu.Configuration;
using osu_common;
using osu_common.Helpers;

namespace osu.Online;

public class LegacyTcpBanchoConnector : IBanchoConnector
{
    private TcpClient? _client;
    private StreamWriter? _writer;

    /// <summary>
    /// Throws if used before Connect assigns _client; Poll avoids this because IsAlive is false
    /// when _client is null.
    /// </summary>
    private NetworkStream _stream => _client!.GetStream();

    public bool IsAlive => _client is { Connected: true };

    public int BytesAvailable => _client?.Available ?? 0;

    public void Initialize()
    {
        GameBase.Instance.Logger.LogInfo(GeckoCategory.Networking, "Using LegacyTcpBanchoConnector for this connection");
        OsuCommon.UseCompression = true;
    }

    public void Poll()
    {
        if (!IsAlive)
        {
            // Before Connect, or after the socket drops, each Poll calls Close and so queues
            // another disconnect.
            Close();
            return;
        }

        if (!_stream.DataAvailable)
            return;

        BanchoClient.ProcessRawPacket(_stream);
    }

    public void Connect()
    {
        _client = ClientHelper.Connect(ConfigManager.sBanchoHost, ConfigManager.sBanchoPort);
        // Closing lingers up to 2000 ms to send pending data; reads and writes time out after
        // 32000 ms.
        _client.LingerState = new LingerOption(true, 2000);
        _client.ReceiveTimeout = 32000;
        _client.SendTimeout = 32000;

        _client.NoDelay = true;

        _writer = new StreamWriter(_stream);

        BanchoClient.OnBanchoOpen();
    }

    public void Send(string str)
    {
        _writer!.Write(str);
        // The writer buffers text, so it is flushed into the network stream before that stream is
        // flushed.
        _writer.Flush();
        _stream.Flush();
    }

    public void Send(MemoryStream data)
    {
        // CopyTo reads from data's current Position, so a stream left at its end sends nothing.
        data.CopyTo(_stream);
        _stream.Flush();
    }

    public void Send(byte[] data)
    {
        _stream.Write(data, 0, data.Length);
        _stream.Flush();
    }

    public void Close()
    {
        _writer?.Flush();
        _client?.Close();

        BanchoClient.QueueDisconnect(false);
    }

    public void Dispose()
    {
        if (_client != null)
        {
            Close();
            _client.Dispose();
            
            _writer = null;
            _client = null;
        }

        GC.SuppressFinalize(this);
    }
}
