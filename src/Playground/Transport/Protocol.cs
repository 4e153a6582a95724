/*
 * Callback contracts for the transport layer: per-connection open, close, error and data events,
 * and manager-level receive and error events keyed by an integer type.
 */
using Playground.Protocol;

namespace Playground.Transport {
   public interface IConnectionDelegate {
      void OnOpened(Connection conn, Error err);
      void OnClosed(Connection conn, Error err);
      void OnError(Connection conn, Error err);
      void OnData(Connection conn, byte[] data, Error err);
   }

   public interface IManagerDelegate {
      bool OnReceive(int type, byte[] raw, int offset, object args);
      void OnError(int type, object args, Error err);
   }

}
