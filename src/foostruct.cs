/*
 * Declares a value type, marked for SLua binding, holding four floats and an integer mode.
 */
using SLua;
[CustomLuaClass]
public struct foostruct
{
    public float x;
    public float y;
    public float z;
    public float w;
    public int mode;
}
