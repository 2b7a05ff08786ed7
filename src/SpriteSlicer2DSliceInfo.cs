/*
 * Holds the result of one successful slice: the object that was cut, where the cutting segment
 * entered and left it in world space, and the pieces produced. SpriteSlicer2D fills a list of
 * these, and MainGameController uses the list's count to decide whether a swipe cut anything.
 */
using System.Collections.Generic;
using UnityEngine;
#pragma warning disable 1591

/// <summary>
/// Class to store slicing results when using SpriteSlicer2D.Slice()
/// One instance of the class is created for each time Slice() has
/// successfully sliced an object.
/// </summary>
public class SpriteSlicer2DSliceInfo
{
	/// <summary>
	/// Starts as an empty list, so ChildObjects is not null unless a caller assigns null.
	/// </summary>
	private List<GameObject> m_ChildObjects = new List<GameObject>();

	/// <summary>
	/// Game object on which the slicing operation was
	/// performed.
	/// </summary>
	public GameObject SlicedObject {
		get; set;
	}

	/// <summary>
	/// Entry point of the cutting plane in world space.
	/// </summary>
	public Vector2 SliceEnterWorldPosition {
		get; set;
	}

	/// <summary>
	/// Exit point of the cutting plane in world space.
	/// </summary>
	public Vector2 SliceExitWorldPosition {
		get; set;
	}

	/// <summary>
	/// List of game objects created as a result of slicing  operation.
	/// </summary>
	public List<GameObject> ChildObjects {
		get { return m_ChildObjects; }
		set { m_ChildObjects = value; }
	}
}
#pragma warning restore 1591
