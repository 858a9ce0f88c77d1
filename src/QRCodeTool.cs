using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

/// <summary>
/// QR codes and posters for Lua. Pixel arrays are Unity's: rows from the bottom up. Files go to
/// persistentDataPath + qrcodeFloder; the device gets the saved file's path.
/// </summary>
public class QRCodeTool
{
    public static string qrcodeFloder = "/qrcode/";
    public static string qrcodeSavename = "qrcode.png";
    public static string postSaveName = "post.png";
    public static int qrcodeSize = 256;

    private static readonly Color32 white = new Color32(255, 255, 255, 255);

    /// <summary>Makes the code of str (at least outW x outH) and saves it as qrcodeSavename.</summary>
    public static void Encode(string str, int outW, int outH)
    {
        Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>();
        hints[EncodeHintType.CHARACTER_SET] = "UTF-8";
        // The highest correction, so a code still reads with a logo merged over its middle.
        hints[EncodeHintType.ERROR_CORRECTION] = ZXing.QrCode.Internal.ErrorCorrectionLevel.H;
        BitMatrix m = new QRCodeWriter().encode(str, BarcodeFormat.QR_CODE, outW, outH, hints);
        Color32[] pix = new Color32[m.Width * m.Height];
        for (int y = 0; y < m.Height; y++)
            for (int x = 0; x < m.Width; x++)
                pix[(m.Height - 1 - y) * m.Width + x] = m[x, y] ? new Color32(0, 0, 0, 255) : white;
        Save(Tex(pix, m.Width, m.Height), qrcodeSavename);
    }

    /// <summary>The code's text, or null when the image holds none.</summary>
    public static string Decode(Color32[] colors, int w, int h)
    {
        byte[] rgba = new byte[w * h * 4];
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
            {
                Color32 c = colors[(h - 1 - y) * w + x];
                int i = (y * w + x) * 4;
                rgba[i] = c.r; rgba[i + 1] = c.g; rgba[i + 2] = c.b; rgba[i + 3] = c.a;
            }
        LuminanceSource source = new RGBLuminanceSource(rgba, w, h, RGBLuminanceSource.BitmapFormat.RGBA32);
        BinaryBitmap bitmap = new BinaryBitmap(new HybridBinarizer(source));
        QRCodeReader reader = new QRCodeReader();
        // ZXing's finder search misses some clean codes that it reads as a bare code.
        Dictionary<DecodeHintType, object> pure = new Dictionary<DecodeHintType, object>();
        pure[DecodeHintType.PURE_BARCODE] = true;
        Result result = reader.decode(bitmap) ?? reader.decode(bitmap, pure);
        return result == null ? null : result.Text;
    }

    /// <summary>
    /// The source inside a white frame of `frame` pixels, the logo in its middle on a white square
    /// `padding` pixels wider on each side.
    /// </summary>
    public static Texture2D MergeTexture2D(Texture2D source, Texture2D logo, int padding, int frame)
    {
        int w = source.width + 2 * frame, h = source.height + 2 * frame;
        Color32[] pix = Fill(w * h);
        Paste(pix, w, h, source.GetPixels32(), source.width, source.height, frame, frame);
        int bw = logo.width + 2 * padding, bh = logo.height + 2 * padding;
        int bx = (w - bw) / 2, by = (h - bh) / 2;
        Paste(pix, w, h, Fill(bw * bh), bw, bh, bx, by);
        Paste(pix, w, h, logo.GetPixels32(), logo.width, logo.height, bx + padding, by + padding);
        return Tex(pix, w, h);
    }

    /// <summary>Cuts `clipBoder` pixels off each side and scales the rest to outSize x outSize.</summary>
    public static Texture2D ClipTexture2DBoder(Texture2D source, int clipBoder, int outSize)
    {
        int w = source.width - 2 * clipBoder, h = source.height - 2 * clipBoder;
        Color32[] src = source.GetPixels32();
        Color32[] pix = new Color32[w * h];
        for (int y = 0; y < h; y++)
            Array.Copy(src, (y + clipBoder) * source.width + clipBoder, pix, y * w, w);
        return Tex(Resize(pix, w, h, outSize, outSize), outSize, outSize);
    }

    public static Texture2D ScaleTexture2D(Texture2D source, float fScale)
    {
        int w = (int)(source.width * fScale), h = (int)(source.height * fScale);
        return Tex(Resize(source.GetPixels32(), source.width, source.height, w, h), w, h);
    }

    public static void CopyStringToClipBoard(string content)
    {
        SdkManager.CopyToCopyBoard(content);
    }

    /// <summary>The poster with the code in its bottom right corner, saved as postSaveName.</summary>
    public static void SavePostToAlbum(Color32[] color, int width, int heigth, Color32[] logoColor, int logoW, int logoH)
    {
        color = (Color32[])color.Clone();
        Paste(color, width, heigth, logoColor, logoW, logoH, width - logoW, 0);
        SdkManager.SaveInvitePostToAlbum(Save(Tex(color, width, heigth), postSaveName));
    }

    /// <summary>As SavePostToAlbum for a poster as wide as the screen and a square code.</summary>
    public static void SavePostToAlbum_v2(Color32[] pix, Color32[] logoColor, string saveFileName)
    {
        int width = Screen.width, side = (int)Math.Sqrt(logoColor.Length);
        if (pix.Length % width != 0 || side * side != logoColor.Length)
            throw new ArgumentException("poster not screen wide or code not square");
        int height = pix.Length / width;
        pix = (Color32[])pix.Clone();
        Paste(pix, width, height, logoColor, side, side, width - side, 0);
        SdkManager.SaveInvitePostToAlbum(Save(Tex(pix, width, height), saveFileName));
    }

    /// <summary>Saves the code of content (qrcodeSize) and hands its path to the device.</summary>
    public static void GenQrcode(string content)
    {
        Encode(content, qrcodeSize, qrcodeSize);
        SdkManager.GenQrCodeAndSave(Application.persistentDataPath + qrcodeFloder + qrcodeSavename);
    }

    /// <summary>The saved code scaled to width x height with the logo in its middle; null when none is saved.</summary>
    public static Texture2D GetSavedQrcode(Color32[] color32, int logowidth, int logoheight, int width, int height)
    {
        string path = Application.persistentDataPath + qrcodeFloder + qrcodeSavename;
        if (!File.Exists(path))
            return null;
        Texture2D code = new Texture2D(2, 2);
        code.LoadImage(File.ReadAllBytes(path));
        Color32[] pix = Resize(code.GetPixels32(), code.width, code.height, width, height);
        Paste(pix, width, height, color32, logowidth, logoheight, (width - logowidth) / 2, (height - logoheight) / 2);
        return Tex(pix, width, height);
    }

    private static Color32[] Fill(int n)
    {
        Color32[] pix = new Color32[n];
        for (int i = 0; i < n; i++)
            pix[i] = white;
        return pix;
    }

    // Copies src onto dst with its bottom left at (x, y); what falls outside is dropped.
    private static void Paste(Color32[] dst, int dw, int dh, Color32[] src, int sw, int sh, int x, int y)
    {
        for (int j = 0; j < sh; j++)
            for (int i = 0; i < sw; i++)
                if (x + i >= 0 && x + i < dw && y + j >= 0 && y + j < dh)
                    dst[(y + j) * dw + x + i] = src[j * sw + i];
    }

    // Nearest pixel, so the code's modules stay sharp.
    private static Color32[] Resize(Color32[] src, int sw, int sh, int dw, int dh)
    {
        Color32[] pix = new Color32[dw * dh];
        for (int y = 0; y < dh; y++)
            for (int x = 0; x < dw; x++)
                pix[y * dw + x] = src[(y * sh / dh) * sw + x * sw / dw];
        return pix;
    }

    private static Texture2D Tex(Color32[] pix, int w, int h)
    {
        Texture2D tex = new Texture2D(w, h);
        tex.SetPixels32(pix);
        tex.Apply();
        return tex;
    }

    private static string Save(Texture2D tex, string name)
    {
        string path = Application.persistentDataPath + qrcodeFloder + name;
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, tex.EncodeToPNG());
        return path;
    }
}
