/*
 * Declares a disposable connection contract for sending text, stream or byte data, polling,
 * connecting and closing.
 */
using System;
using System.IO;

namespace osu.Online;

public interface IBanchoConnector : IDisposable
{
    bool IsAlive { get; }
    int BytesAvailable { get; }
    void Initialize();
    void Send(string str);
    void Send(MemoryStream data);
    void Send(byte[] data);
    void Poll();
    void Connect();
    void Close();
}
