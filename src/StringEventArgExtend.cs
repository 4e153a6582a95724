/*
 * Event arguments that carry up to three string payloads, none with a fixed role.
 */
using System;

public class StringEventArgExtend : EventArgs
{
    public string payload1;
    public string payload2;
    public string payload3;
}
