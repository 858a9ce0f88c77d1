using UnityEngine;

/// <summary>
/// An empty component for Lua to find and add through its binding.
/// </summary>
public class SLuaTest : MonoBehaviour
{
}
