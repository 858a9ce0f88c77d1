/*
 * Fills screen-space triangles after the UI camera renders. SetRenderInfo attaches one shared
 * instance to the object tagged UICamera on first use, builds a translucent tinted material once,
 * and converts the given world points into viewport points; OnPostRender then draws them as
 * triangles in an orthographic view each frame.
 */
using UnityEngine;
using System.Collections;

public class GlText : MonoBehaviour
{
    public static GlText self;
    private static GameObject camObj;
    private static Vector3[] vecArr;
    private static Material glMat;
    private static Color trianglesCol;
    void Start()
    {

    }
    public static GlText SetRenderInfo(Vector3[] _vecArr)
    {
        if (self == null)
        {
            camObj = GameObject.FindGameObjectWithTag("UICamera");
            self = camObj.AddComponent<GlText>();
            vecArr = new Vector3[_vecArr.Length];
			// The inline shader blends by source alpha with depth writes and culling off, colored
			// by _Color.
			glMat = new Material("Shader \"Alpha Additive\" {Properties { _Color (\"Main Color\", Color) = (1,1,1,1) }SubShader {	Tags { \"Queue\" = \"Transparent\" }	Pass {		Blend SrcAlpha OneMinusSrcAlpha     ZWrite Off Cull Off Fog { Mode Off } 		Color [_Color]	}}}");
            glMat.hideFlags = HideFlags.HideAndDontSave;
            glMat.shader.hideFlags = HideFlags.HideAndDontSave;
            trianglesCol = new Color(0.37f, 0.52f, 0.85f, 0.6f);
            glMat.SetColor("_Color", trianglesCol);
        }
        for (int i = 0; i < vecArr.Length; i++)
        {
            // Viewport coordinates with z 0 match the 0 to 1 space set by GL.LoadOrtho.
            vecArr[i] = camObj.camera.WorldToViewportPoint(_vecArr[i]);
            vecArr[i].z = 0;
        }
        return self;
    }
    //当mono被渲染时运行
    //所以不能放在monoBegeviour上,因为没渲染不被渲染
    //放在camera上是因为camera必须被渲染,而被camera渲
    //染的物体就可以被OnPostRender渲染了
    void OnPostRender()
    {
        if (vecArr == null || glMat == null)
            return;
        GL.PushMatrix();
        glMat.SetPass(0);
        GL.LoadOrtho();
        GL.Begin(GL.TRIANGLES);
        // Reads vertices three at a time; FoundPlane supplies three per triangle.
        for (int i = 0; i < vecArr.Length; i += 3)
        {
            GL.Vertex(vecArr[i]);
            GL.Vertex(vecArr[i + 1]);
            GL.Vertex(vecArr[i + 2]);
        }
        GL.End();
        GL.PopMatrix();
    }
}
