/*
 * Serializable class holding one int, which holders share by reference.
 */
using System;

[Serializable]
public class IntRef
{
    public int v;

    public IntRef(int v)
    {
        this.v = v;
    }
}
