/*
 * Binds QRCodeTool's static QR code, texture and save helpers to Lua through SLua. Function
 * wrappers read positional arguments starting at slot 1, call the helper, and push back a string
 * or Texture2D where one is returned. Four static fields are exposed as Lua properties through
 * getter and setter wrappers, so a script assignment writes straight into a static field shared by
 * every caller. Exceptions are raised to Lua as errors carrying the exception text.
 */
using System;
using LuaInterface;
using SLua;
using UnityEngine;

public class Lua_QRCodeTool : LuaObject
{
    /// <summary>
    /// Encode pushes no result, so the Lua call gets no value back even though a string, width and
    /// height are passed in.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int Encode_s(IntPtr l)
    {
        try
        {
            string str;
            LuaObject.checkType(l, 1, out str);
            int outW;
            LuaObject.checkType(l, 2, out outW);
            int outH;
            LuaObject.checkType(l, 3, out outH);
            QRCodeTool.Encode(str, outW, outH);
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// Reads a Color32 array plus its width and height, and pushes back the string that Decode
    /// returns.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int Decode_s(IntPtr l)
    {
        try
        {
            Color32[] colors;
            LuaObject.checkType<Color32[]>(l, 1, out colors);
            int outW;
            LuaObject.checkType(l, 2, out outW);
            int outH;
            LuaObject.checkType(l, 3, out outH);
            string s = QRCodeTool.Decode(colors, outW, outH);
            LuaObject.pushValue(l, s);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// Takes the source and logo textures, then two ints, padding then frame, and pushes back the
    /// merged Texture2D. The order of the two ints matters because both are plain numbers in Lua.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int MergeTexture2D_s(IntPtr l)
    {
        try
        {
            Texture2D source;
            LuaObject.checkType<Texture2D>(l, 1, out source);
            Texture2D logo;
            LuaObject.checkType<Texture2D>(l, 2, out logo);
            int padding;
            LuaObject.checkType(l, 3, out padding);
            int frame;
            LuaObject.checkType(l, 4, out frame);
            Texture2D o = QRCodeTool.MergeTexture2D(source, logo, padding, frame);
            LuaObject.pushValue(l, o);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// The arguments are the source texture, clipBoder and outSize, in that order; the resulting
    /// Texture2D is the single returned value.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int ClipTexture2DBoder_s(IntPtr l)
    {
        try
        {
            Texture2D source;
            LuaObject.checkType<Texture2D>(l, 1, out source);
            int clipBoder;
            LuaObject.checkType(l, 2, out clipBoder);
            int outSize;
            LuaObject.checkType(l, 3, out outSize);
            Texture2D o = QRCodeTool.ClipTexture2DBoder(source, clipBoder, outSize);
            LuaObject.pushValue(l, o);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// fScale is read as a float, so fractional Lua numbers are accepted; the scaled texture is
    /// returned.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int ScaleTexture2D_s(IntPtr l)
    {
        try
        {
            Texture2D source;
            LuaObject.checkType<Texture2D>(l, 1, out source);
            float fScale;
            LuaObject.checkType(l, 2, out fScale);
            Texture2D o = QRCodeTool.ScaleTexture2D(source, fScale);
            LuaObject.pushValue(l, o);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// Forwards one string and returns nothing to Lua.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int CopyStringToClipBoard_s(IntPtr l)
    {
        try
        {
            string content;
            LuaObject.checkType(l, 1, out content);
            QRCodeTool.CopyStringToClipBoard(content);
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// Takes six positional arguments: the poster pixels with width then height (the local is
    /// spelled heigth), then the logo pixels with their width and height. The sizes are passed on
    /// untouched, so a swapped width and height is not caught here.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int SavePostToAlbum_s(IntPtr l)
    {
        try
        {
            Color32[] color;
            LuaObject.checkType<Color32[]>(l, 1, out color);
            int width;
            LuaObject.checkType(l, 2, out width);
            int heigth;
            LuaObject.checkType(l, 3, out heigth);
            Color32[] logoColor;
            LuaObject.checkType<Color32[]>(l, 4, out logoColor);
            int logoW;
            LuaObject.checkType(l, 5, out logoW);
            int logoH;
            LuaObject.checkType(l, 6, out logoH);
            QRCodeTool.SavePostToAlbum(color, width, heigth, logoColor, logoW, logoH);
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// The v2 variant takes only the two pixel arrays and a file name, with no width or height
    /// arguments.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int SavePostToAlbum_v2_s(IntPtr l)
    {
        try
        {
            Color32[] pix;
            LuaObject.checkType<Color32[]>(l, 1, out pix);
            Color32[] logoColor;
            LuaObject.checkType<Color32[]>(l, 2, out logoColor);
            string saveFileName;
            LuaObject.checkType(l, 3, out saveFileName);
            QRCodeTool.SavePostToAlbum_v2(pix, logoColor, saveFileName);
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// Forwards one content string and returns nothing to Lua.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int GenQrcode_s(IntPtr l)
    {
        try
        {
            string content;
            LuaObject.checkType(l, 1, out content);
            QRCodeTool.GenQrcode(content);
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// Takes five arguments: the pixel array, then logowidth and logoheight, then width and height.
    /// The logo sizes come before the overall sizes, the reverse of SavePostToAlbum_s, and the
    /// resulting Texture2D is pushed back.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int GetSavedQrcode_s(IntPtr l)
    {
        try
        {
            Color32[] color32;
            LuaObject.checkType<Color32[]>(l, 1, out color32);
            int logowidth;
            LuaObject.checkType(l, 2, out logowidth);
            int logoheight;
            LuaObject.checkType(l, 3, out logoheight);
            int width;
            LuaObject.checkType(l, 4, out width);
            int height;
            LuaObject.checkType(l, 5, out height);
            Texture2D o = QRCodeTool.GetSavedQrcode(color32, logowidth, logoheight, width, height);
            LuaObject.pushValue(l, o);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// This property getter pushes the current static qrcodeFloder value.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_qrcodeFloder(IntPtr l)
    {
        try
        {
            LuaObject.pushValue(l, QRCodeTool.qrcodeFloder);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// The new value comes from slot 2, and slot 1 is never read. The assignment replaces the
    /// static field outright, with no check on the string, so every later reader sees it.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_qrcodeFloder(IntPtr l)
    {
        try
        {
            string qrcodeFloder;
            LuaObject.checkType(l, 2, out qrcodeFloder);
            QRCodeTool.qrcodeFloder = qrcodeFloder;
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_qrcodeSavename(IntPtr l)
    {
        try
        {
            LuaObject.pushValue(l, QRCodeTool.qrcodeSavename);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_qrcodeSavename(IntPtr l)
    {
        try
        {
            string qrcodeSavename;
            LuaObject.checkType(l, 2, out qrcodeSavename);
            QRCodeTool.qrcodeSavename = qrcodeSavename;
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_postSaveName(IntPtr l)
    {
        try
        {
            LuaObject.pushValue(l, QRCodeTool.postSaveName);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_postSaveName(IntPtr l)
    {
        try
        {
            string postSaveName;
            LuaObject.checkType(l, 2, out postSaveName);
            QRCodeTool.postSaveName = postSaveName;
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// qrcodeSize is an int; the getter pushes it to Lua as a number.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_qrcodeSize(IntPtr l)
    {
        try
        {
            LuaObject.pushValue(l, QRCodeTool.qrcodeSize);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// Same pattern for the int size: the value in slot 2 is read as an int and stored in the
    /// static field.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_qrcodeSize(IntPtr l)
    {
        try
        {
            int qrcodeSize;
            LuaObject.checkType(l, 2, out qrcodeSize);
            QRCodeTool.qrcodeSize = qrcodeSize;
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// Opens the QRCodeTool table and adds the ten function wrappers by delegate, so their Lua
    /// names come from the method names. The four named addMember calls pair each getter with its
    /// setter so scripts can read and assign these like fields. No constructor and no parent type
    /// are passed.
    /// </summary>
    static public void reg(IntPtr l)
    {
        LuaObject.getTypeTable(l, "QRCodeTool");
        LuaObject.addMember(l, new LuaCSFunction(Encode_s));
        LuaObject.addMember(l, new LuaCSFunction(Decode_s));
        LuaObject.addMember(l, new LuaCSFunction(MergeTexture2D_s));
        LuaObject.addMember(l, new LuaCSFunction(ClipTexture2DBoder_s));
        LuaObject.addMember(l, new LuaCSFunction(ScaleTexture2D_s));
        LuaObject.addMember(l, new LuaCSFunction(CopyStringToClipBoard_s));
        LuaObject.addMember(l, new LuaCSFunction(SavePostToAlbum_s));
        LuaObject.addMember(l, new LuaCSFunction(SavePostToAlbum_v2_s));
        LuaObject.addMember(l, new LuaCSFunction(GenQrcode_s));
        LuaObject.addMember(l, new LuaCSFunction(GetSavedQrcode_s));
        LuaObject.addMember(l, "qrcodeFloder", new LuaCSFunction(get_qrcodeFloder), new LuaCSFunction(set_qrcodeFloder), false);
        LuaObject.addMember(l, "qrcodeSavename", new LuaCSFunction(get_qrcodeSavename), new LuaCSFunction(set_qrcodeSavename), false);
        LuaObject.addMember(l, "postSaveName", new LuaCSFunction(get_postSaveName), new LuaCSFunction(set_postSaveName), false);
        LuaObject.addMember(l, "qrcodeSize", new LuaCSFunction(get_qrcodeSize), new LuaCSFunction(set_qrcodeSize), false);
        LuaObject.createTypeMetatable(l, null, typeof(QRCodeTool));
    }
}
