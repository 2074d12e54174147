/*
 * Four unsigned 32-bit fields, laid out in memory in declaration order.
 */
using System.Runtime.InteropServices;
using System;

[StructLayout(LayoutKind.Sequential)]
internal struct ABCDStruct
{
    public UInt32 A, B, C, D;
}
