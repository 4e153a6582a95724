/*
 * Event arguments carrying a single public boolean payload set by the sender.
 */
using System;

public class BoolEventArgExtend : EventArgs
{
    public bool payload;
}
