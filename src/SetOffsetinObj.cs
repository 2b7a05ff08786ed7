/*
 * On wake, applies TrueOffset as the mesh material's texture tiling, then adds a SlicedSprite
 * component to the same object.
 */
using UnityEngine;

public class SetOffsetinObj : MonoBehaviour {

    public Vector2 TrueOffset;
	// Use this for initialization
	void Awake () {
        this.gameObject.GetComponent<MeshRenderer>().material.mainTextureScale = TrueOffset;
        this.gameObject.AddComponent<SlicedSprite>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
