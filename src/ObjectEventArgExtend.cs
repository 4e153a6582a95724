/*
 * Event arguments carrying two untyped payloads for the receiver to cast.
 */
using System;

public class ObjectEventArgExtend : EventArgs
{
    public object payload1;
    public object payload2;
}
