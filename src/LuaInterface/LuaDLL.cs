using System;

namespace LuaInterface
{
    /// <summary>
    /// Passed by ref to each LuaChunkReader call, so the reader's changes carry over between calls.
    /// </summary>
    public struct ReaderInfo
    {
        public string chunkData;
        public bool finished;
    }

    // Summary:
    //     Thread status; this is declared in lua.h but is useful to callers.
    public enum LuaThreadStatus
    {
        /// <summary>
        /// Values match the codes in lua.h and must not be renumbered. No member has the value 0,
        /// so casting 0 gives an unnamed value.
        /// </summary>
        LUA_YIELD=1,
        LUA_ERRRUN=2,
        LUA_ERRSYNTAX=3,
        LUA_ERRMEM=4,
        LUA_ERRERR=5,
    }

    // Summary:
    //     A function to be called by Lua.  The first parameter will always be
    //     the state, and your function should return the number of return values
    //     on the stack.
    //
    // Parameters:
    //   luastate:
    //     The Lua state.
    public delegate int LuaCSFunction(IntPtr luaState);

    // Summary:
    //     The reader used by lua_load is a function which returns the next chunk
    //     of the loaded Lua code.
    //
    // Parameters:
    //   luaState:
    //     The Lua state.
    //
    //   data:
    //     Data object to be supplied to the reader.
    //
    // Returns:
    //     A char * element holding the next block of characters to be read.
    public delegate string LuaChunkReader(IntPtr luaState, ref ReaderInfo data, ref uint size);
    /// <summary>
    /// Same signature as LuaCSFunction, but a separate delegate type, so the two do not convert
    /// implicitly.
    /// </summary>
    public delegate int LuaFunctionCallback(IntPtr luaState);
}
