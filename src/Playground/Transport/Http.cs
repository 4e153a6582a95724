/*
 * Runs GET, POST, HEAD and download requests over one shared HttpClient. Every public method goes
 * through Send. Send builds the URI, performs the request on the thread pool, maps failures to
 * Error codes and queues a single done callback on App.Manager. Each public method then adapts
 * done to its own callback shape, keeping either the body or the headers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Playground.Transport
{
  /// <summary>
  /// HTTPS requests. Each runs in the background and its callback is handed to the Manager, which
  /// calls it on the main thread in its Update.
  /// </summary>
  public static class Http
  {
    /// <summary>
    /// One client serves every request; its 30-second timeout surfaces as TaskCanceledException,
    /// which is mapped below to a timeout error.
    /// </summary>
    private static readonly HttpClient sClient = new HttpClient() { Timeout = TimeSpan.FromSeconds(30) };

    public static void Get(string host, int port, string path, ReqByteDel cb)
    {
      Send(HttpMethod.Get, host, port, path, null, null, (data, header, err) => cb(data, err));
    }

    public static void Post(string host, int port, string path, byte[] body, ReqByteDel cb)
    {
      Send(HttpMethod.Post, host, port, path, body, null, (data, header, err) => cb(data, err));
    }

    /// <summary>
    /// Asks for the headers of path only; header names are lowercase.
    /// </summary>
    public static void Info(string host, int port, string path, string name, ReqFileInfoDel cb)
    {
      Send(HttpMethod.Head, host, port, path, null, null, (data, header, err) => cb(header, err));
    }

    public static void Download(string host, int port, string path, string localPath, ReqFileInfoDel cb, ReqFloatDel progress)
    {
      Send(HttpMethod.Get, host, port, path, null, localPath, (data, header, err) =>
      {
        // Progress is reported only once, as 1, after the whole file is written; a failure skips
        // it.
        if (progress != null && err == Error.NONE)
          progress(1f, err);
        cb(header, err);
      });
    }

    private static void Send(HttpMethod method, string host, int port, string path, byte[] body, string localPath, Action<byte[], Dictionary<string, string>, Error> done)
    {
      App.Manager manager = App.Manager.Instance;
      // A host without a scheme gets https, and the port set next overrides any port the host
      // string carried.
      if (!host.Contains("://"))
        host = "https://" + host;
      UriBuilder uri = new UriBuilder(host);
      uri.Port = port;
      string query = string.Empty;
      // The query is split off because setting UriBuilder.Path would escape the '?';
      // "/f/a.bin?v=2" becomes path "/f/a.bin" and query "?v=2".
      int queryAt = path.IndexOf('?');
      if (queryAt >= 0)
      {
        query = path.Substring(queryAt);
        path = path.Substring(0, queryAt);
      }
      uri.Path = path;
      uri.Query = query;
      Task.Run(async () =>
      {
        byte[] data = null;
        Dictionary<string, string> header = null;
        Error err = Error.NONE;
        try
        {
          using (HttpRequestMessage req = new HttpRequestMessage(method, uri.Uri))
          {
            if (body != null)
              req.Content = new ByteArrayContent(body);
            using (HttpResponseMessage rsp = await sClient.SendAsync(req))
            {
              // Headers are collected even for error statuses. Names are lowercased, repeated
              // values are joined with commas, and a content header replaces a response header of
              // the same name.
              header = new Dictionary<string, string>();
              foreach (KeyValuePair<string, IEnumerable<string>> h in rsp.Headers)
                header[h.Key.ToLowerInvariant()] = string.Join(",", h.Value);
              foreach (KeyValuePair<string, IEnumerable<string>> h in rsp.Content.Headers)
                header[h.Key.ToLowerInvariant()] = string.Join(",", h.Value);
              if (!rsp.IsSuccessStatusCode)
                err = localPath != null ? Error.NET_DOWNLOAD_FAILED : Error.NET_GENERIC;
              else if (localPath != null)
              {
                Directory.CreateDirectory(Path.GetDirectoryName(localPath));
                File.WriteAllBytes(localPath, await rsp.Content.ReadAsByteArrayAsync());
              }
              else
                data = await rsp.Content.ReadAsByteArrayAsync();
            }
          }
        }
        catch (HttpRequestException e)
        {
          // A SocketException inside means the host could not be reached; other request failures
          // get the general exception code.
          err = e.InnerException is SocketException ? Error.NET_CONN_FAILED : Error.NET_CONN_EXCEPTION;
        }
        catch (TaskCanceledException)
        {
          err = localPath != null ? Error.NET_DOWNLOAD_TIMEOUT : Error.REQ_TIMEOUT;
        }
        catch (IOException)
        {
          // Creating the download directory or writing the file can raise this.
          err = Error.DEVICE_UNABLE_TO_WRITE_DATA;
        }
        manager.Queue(() => done(data, header, err));
      });
    }
  }
}
