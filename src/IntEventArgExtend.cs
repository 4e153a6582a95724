/*
 * Event arguments carrying a single integer payload.
 */
using System;

public class IntEventArgExtend : EventArgs
{
    public int payload;
}
