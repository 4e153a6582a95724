/*
 * Pulls the success flag, data and response out of a reply map, each with a fallback when its key
 * is absent.
 */
using System.Collections.Generic;
using MsgPack;

/// <summary>
/// Reads a player script's reply map. The plain statics serve `using static` callers; the
/// extension forms call them.
/// </summary>
public static class MsgPackExtensions
{
	public static bool GetSuccess(IDictionary<MessagePackObject, MessagePackObject> results)
	{
		MessagePackObject success;
		// A missing "success" key counts as failure.
		return results.TryGetValue("success", out success) && success.AsBoolean();
	}

	public static MessagePackObject GetData(IDictionary<MessagePackObject, MessagePackObject> results)
	{
		MessagePackObject data;
		// Gives Nil rather than throwing when "data" is absent, so callers test IsNil.
		return results.TryGetValue("data", out data) ? data : MessagePackObject.Nil;
	}

	public static MessagePackObject GetResponse(IDictionary<MessagePackObject, MessagePackObject> results)
	{
		MessagePackObject response;
		return results.TryGetValue("response", out response) ? response : MessagePackObject.Nil;
	}

	public static bool GetSuccess(this MessagePackObjectDictionary results)
	{
		// The cast selects the interface overload, not this extension, so the call does not
		// recurse.
		return GetSuccess((IDictionary<MessagePackObject, MessagePackObject>)results);
	}

	public static MessagePackObject GetData(this MessagePackObjectDictionary results)
	{
		return GetData((IDictionary<MessagePackObject, MessagePackObject>)results);
	}

	public static MessagePackObject GetResponse(this MessagePackObjectDictionary results)
	{
		return GetResponse((IDictionary<MessagePackObject, MessagePackObject>)results);
	}
}
