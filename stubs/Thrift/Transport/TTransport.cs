// Stand-in for the old synchronous Apache Thrift C# library: transports.
using System;
using System.IO;

namespace Thrift.Transport
{
  public class TTransportException : TException
  {
    public TTransportException(string message) : base(message) { }
  }

  public abstract class TTransport : IDisposable
  {
    public abstract bool IsOpen { get; }

    public abstract void Open();

    public abstract void Close();

    public abstract int Read(byte[] buf, int off, int len);

    public int ReadAll(byte[] buf, int off, int len)
    {
      int got = 0;
      while (got < len)
      {
        int ret = Read(buf, off + got, len - got);
        if (ret <= 0)
          throw new TTransportException("Cannot read, Remote side has closed");
        got += ret;
      }
      return got;
    }

    public abstract void Write(byte[] buf, int off, int len);

    public virtual void Flush() { }

    public void Dispose()
    {
      Close();
    }
  }

  public class TStreamTransport : TTransport
  {
    protected Stream inputStream;
    protected Stream outputStream;

    public TStreamTransport(Stream inputStream, Stream outputStream)
    {
      this.inputStream = inputStream;
      this.outputStream = outputStream;
    }

    public override bool IsOpen { get { return true; } }

    public override void Open() { }

    public override void Close()
    {
      if (inputStream != null)
      {
        inputStream.Close();
        inputStream = null;
      }
      if (outputStream != null)
      {
        outputStream.Close();
        outputStream = null;
      }
    }

    public override int Read(byte[] buf, int off, int len)
    {
      if (inputStream == null)
        throw new TTransportException("Cannot read from null inputstream");
      return inputStream.Read(buf, off, len);
    }

    public override void Write(byte[] buf, int off, int len)
    {
      if (outputStream == null)
        throw new TTransportException("Cannot write to null outputstream");
      outputStream.Write(buf, off, len);
    }

    public override void Flush()
    {
      if (outputStream != null)
        outputStream.Flush();
    }
  }

  public class TMemoryBuffer : TTransport
  {
    private readonly MemoryStream byteStream;

    public TMemoryBuffer()
    {
      byteStream = new MemoryStream();
    }

    public TMemoryBuffer(byte[] buf)
    {
      byteStream = new MemoryStream(buf);
    }

    public override bool IsOpen { get { return true; } }

    public override void Open() { }

    public override void Close() { }

    public override int Read(byte[] buf, int off, int len)
    {
      return byteStream.Read(buf, off, len);
    }

    public override void Write(byte[] buf, int off, int len)
    {
      byteStream.Write(buf, off, len);
    }

    public byte[] GetBuffer()
    {
      return byteStream.ToArray();
    }

    public static T DeSerialize<T>(Thrift.Protocol.TProtocol prot) where T : Thrift.Protocol.TBase, new()
    {
      T t = new T();
      t.Read(prot);
      return t;
    }
  }
}
