using UnityEngine;

/// <summary>
/// Values are explicit, so reordering names keeps stored integers the same.
/// </summary>
public enum RendererMode
{
	Opaque = 0,
	Cutout = 1,
	Fade = 2,
	Transparent = 3,
}
