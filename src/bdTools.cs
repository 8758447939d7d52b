/*
 * Linear remap extensions that map a value from [from1, to1] to [from2, to2] without clamping. The
 * float version divides before scaling, and the int version multiplies first so truncation happens
 * once, for example Remap(5, 0, 10, 0, 100) = 50. Equal from1 and to1 give Infinity or NaN for
 * floats and a DivideByZeroException for ints.
 */
using UnityEngine;

public static class bdTools
{
    public static float Remap(this float value, float from1, float to1, float from2, float to2)
    {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }
    public static int Remap(this int value, int from1, int to1, int from2, int to2)
    {
        return (value - from1) * (to2 - from2) / (to1 - from1) + from2;
    }
}
