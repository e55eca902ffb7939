/*
 * Makes 50 randomly sized cubes and, every half second, puts the next one in the first free area
 * the packer finds inside the splitter's bounds, or moves it aside if there is no room; pressing P
 * places the placer object without occupying any cells.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PackerTest : MonoBehaviour 
{
	public Transform splitter;
	public Transform placer;

	Packer packer;

	static Material lineMaterial;

	IEnumerator Start()
	{
		packer = new Packer(splitter.renderer.bounds);

		GameObject[] objs = new GameObject[50];
		for(int i = 0; i < 50; i++)
		{
			objs[i] = GameObject.CreatePrimitive(PrimitiveType.Cube);
			objs[i].name = "cube" + i;
			objs[i].transform.localScale = new Vector3(Random.value*5, 1, Random.value*5);
		}
		foreach(GameObject go in objs)
		{
			// The 0.3 expansion leaves a margin between neighbouring cubes.
			Bounds b = go.renderer.bounds; b.Expand(0.3f);
			Vector2 point;
			if(packer.FindArea(b, out point))
			{
				// FindArea returns a min corner, so half the x/z size is added to center the cube
				// there.
				Vector2 pos = point + new Vector2(go.renderer.bounds.extents.x, go.renderer.bounds.extents.z);
				go.transform.position = new Vector3(pos.x, go.transform.position.y, pos.y);
				// The bounds are read again after the move, so the occupied cells match the cube's
				// new place.
				b = go.renderer.bounds; b.Expand(0.3f);
				Debug.Log(go.name);
				packer.Occupy(b);
			}
			else
			{
				Debug.Log("No room: Deleting.");
				go.transform.position = new Vector3(-10, 0, 0);
			}
			yield return new WaitForSeconds(.5f);
		}
	}

	private static void CreateLineMaterial()
	{
		if (!lineMaterial)
		{
			lineMaterial = new Material("Shader \"Lines/Colored Blended\" {" +
				"SubShader { Pass {" +
				"     Blend SrcAlpha OneMinusSrcAlpha" +
				"     ZWrite Off Cull Off Fog { Mode Off }" +
				"     BindChannels {" +
				"      Bind \"vertex\", vertex Bind \"color\", color }" +
				"} } }");
			// These hide flags keep the material and its shader out of the hierarchy and out of
			// saved scenes.
			lineMaterial.hideFlags = HideFlags.HideAndDontSave;
			lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
		}
	}

	void Update()
	{
		Vector2 point;
		if(Input.GetKeyDown(KeyCode.P))
		{
			if(packer.FindArea(placer.renderer.bounds, out point))
			{
				point += new Vector2(placer.renderer.bounds.extents.x, placer.renderer.bounds.extents.z);
				placer.transform.position = new Vector3(point.x, placer.transform.position.y, point.y);
			}
		}
	}
}
