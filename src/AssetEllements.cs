/*
 * Wraps one viewed model so a viewer can lay it out, frame it and swap its look. FixPositionModels
 * lays out a list of models, either each scaled and centred in one shared master box or side by
 * side along x. Each placement saves the spot that SetOriginePosModel later restores. The
 * translate and bounds properties read the master box or the model's own box depending on
 * AssetViewerManager.m_IsNormalizeModel, so that flag should match the one FixPositionModels ran
 * with.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetEllements
{
	/// <summary>
	/// Snapshots each child renderer's materials in renderer order, so m_ListMaterialRenderer[i][j]
	/// pairs with slot j of m_ListRenderer[i] when ChangeShader mode 4 restores them.
	/// </summary>
	public AssetEllements(Transform i_Transform, Bounds i_MasterBounds, Bounds i_Bounds)
	{
		this.m_GameObject = i_Transform.gameObject;
		this.m_Transform = i_Transform;
		this.m_TotalBounds = i_Bounds;
		this.m_MasterBounds = i_MasterBounds;
		this.m_ZoomDistance = 0f;
		this.m_AddZoomDistance = 0f;
		this.m_OriginePosition = default(Vector3);
		this.m_AddTranslateDistance = default(Vector2);
		this.m_ListRenderer = new List<Renderer>();
		this.m_ListMaterialRenderer = new List<List<Material>>();
		foreach (Renderer renderer in this.m_Transform.GetComponentsInChildren<Renderer>())
		{
			this.m_ListRenderer.Add(renderer);
			List<Material> materials = new List<Material>();
			foreach (Material material in renderer.materials)
			{
				materials.Add(material);
			}
			this.m_ListMaterialRenderer.Add(materials);
		}
	}

	public float TotalZoom
	{
		get
		{
			// SetPosNextModel clears only the added part, leaving the base zoom.
			return this.m_ZoomDistance + this.m_AddZoomDistance;
		}
	}

	public float TotalTranslateX
	{
		get
		{
			// The pan offset is added to the centre of whichever box frames the model in the
			// current mode.
			if (AssetViewerManager.m_IsNormalizeModel)
			{
				return this.m_MasterBounds.center.x + this.m_AddTranslateDistance.x;
			}
			return this.m_TotalBounds.center.x + this.m_AddTranslateDistance.x;
		}
	}

	public float TotalTranslateY
	{
		get
		{
			if (AssetViewerManager.m_IsNormalizeModel)
			{
				return this.m_MasterBounds.center.y + this.m_AddTranslateDistance.y;
			}
			return this.m_TotalBounds.center.y + this.m_AddTranslateDistance.y;
		}
	}

	public Bounds ParentBounds
	{
		get
		{
			if (AssetViewerManager.m_IsNormalizeModel)
			{
				return this.m_MasterBounds;
			}
			return this.m_TotalBounds;
		}
	}

	public Bounds RotateBounds
	{
		get
		{
			return this.m_TotalBounds;
		}
	}

	public static void FixPositionModels(List<AssetEllements> i_ListElements, float i_DistanceBetween)
	{
		if (i_ListElements.Count > 0)
		{
			if (AssetViewerManager.m_IsNormalizeModel)
			{
				foreach (AssetEllements assetEllements in i_ListElements)
				{
					assetEllements.UseMasterBounds();
				}
			}
			else
			{
				// Example with a gap of 1: widths 2 then 3 give cursors 0 and 3, so the boxes span
				// x 0..2 and 3..6.
				float cursor = 0f;
				foreach (AssetEllements assetEllements in i_ListElements)
				{
					assetEllements.UseTotalBounds(cursor);
					// The cursor advances by the model's width plus i_DistanceBetween.
					cursor += assetEllements.m_TotalBounds.size.x + i_DistanceBetween;
				}
			}
		}
	}

	public void ChangeShader(int i_KindShader)
	{
		// Values 0 to 3 pick a shader for the shared viewer material; 4 restores the saved
		// materials; any other value changes nothing.
		switch (i_KindShader)
		{
		case 0:
			this.ChangeShaderMaterial(Singleton<AssetViewerManager>.Instance.m_MatAssetViewer, Singleton<AssetViewerManager>.Instance.m_OnlyWireFrame);
			break;
		case 1:
			this.ChangeShaderMaterial(Singleton<AssetViewerManager>.Instance.m_MatAssetViewer, Singleton<AssetViewerManager>.Instance.m_UnlitWireFrame);
			break;
		case 2:
			this.ChangeShaderMaterial(Singleton<AssetViewerManager>.Instance.m_MatAssetViewer, Singleton<AssetViewerManager>.Instance.m_LambertWireFrame);
			break;
		case 3:
			this.ChangeShaderMaterial(Singleton<AssetViewerManager>.Instance.m_MatAssetViewer, Singleton<AssetViewerManager>.Instance.m_Lambert);
			break;
		case 4:
		{
			for (int i = 0; i < this.m_ListRenderer.Count; i++)
			{
				Renderer renderer = this.m_ListRenderer[i];
				Material[] materials = renderer.materials;
				for (int j = 0; j < materials.Length; j++)
				{
					// ChangeShaderMaterial never changes an array's length, so the slot counts
					// still match the snapshot.
					materials[j] = this.m_ListMaterialRenderer[i][j];
				}
				renderer.materials = materials;
			}
			break;
		}
		}
	}

	private void ChangeShaderMaterial(Material i_Material, Shader i_Shader)
	{
		// The shader is set on the one shared material, so every model currently showing it
		// changes too.
		i_Material.shader = i_Shader;
		for (int i = 0; i < this.m_ListRenderer.Count; i++)
		{
			Renderer renderer = this.m_ListRenderer[i];
			Material[] materials = renderer.materials;
			for (int j = 0; j < materials.Length; j++)
			{
				materials[j] = i_Material;
			}
			renderer.materials = materials;
		}
	}

	/// <summary>
	/// Puts back the spot saved by the last layout pass, together with the viewer's idle rotation.
	/// </summary>
	public void SetOriginePosModel()
	{
		this.m_Transform.position = this.m_OriginePosition;
		this.m_Transform.rotation = AssetViewerManager.m_RotateIdle;
	}

	/// <summary>
	/// Clears the user's added zoom and pan, so the totals fall back to the base zoom and the box
	/// centre.
	/// </summary>
	public void SetPosNextModel()
	{
		this.m_AddZoomDistance = 0f;
		this.m_AddTranslateDistance.Set(0f, 0f);
	}

	private void UseTotalBounds(float i_Distance)
	{
		// Keeps the pivot's offset from the box centre so the mesh moves with its box. The box
		// then gets its left edge at i_Distance, its bottom at y 0 and its centre at z 0; size (2,
		// 4) with i_Distance 3 gives centre (4, 2, 0).
		Vector3 pivotOffset = this.m_Transform.position - this.m_TotalBounds.center;
		this.m_Transform.position = new Vector3(i_Distance + pivotOffset.x + this.m_TotalBounds.size.x * 0.5f, pivotOffset.y + this.m_TotalBounds.size.y * 0.5f, pivotOffset.z);
		this.m_TotalBounds.center = new Vector3(i_Distance + this.m_TotalBounds.size.x * 0.5f, this.m_TotalBounds.size.y * 0.5f, 0f);
		this.m_OriginePosition.Set(this.m_Transform.position.x, this.m_Transform.position.y, this.m_Transform.position.z);
	}

	private void UseMasterBounds()
	{
		// Dividing the scale by the largest side shrinks that side to about one unit; a side of 4
		// divides the scale by 4.
		float largestSide = Mathf.Max(this.m_TotalBounds.size.x, this.m_TotalBounds.size.y, this.m_TotalBounds.size.z);
		this.m_Transform.localScale /= largestSide;
		// Starting from a zero-size box at the pivot means the rebuilt box also contains the
		// pivot.
		Bounds bounds = new Bounds(this.m_Transform.position, Vector3.zero);
		foreach (Renderer renderer in this.m_Transform.GetComponentsInChildren<Renderer>())
		{
			bounds.Encapsulate(renderer.bounds);
		}
		this.m_TotalBounds = bounds;
		Vector3 pivotOffset = this.m_Transform.position - this.m_TotalBounds.center;
		// drop lowers a model shorter than one unit so its base sits at the bottom of a unit-tall
		// box around the master centre; height 0.5 gives drop 0.25.
		float drop = (1f - this.m_TotalBounds.size.y) * 0.5f;
		this.m_Transform.position = new Vector3(this.m_MasterBounds.center.x + pivotOffset.x, this.m_MasterBounds.center.y + pivotOffset.y - drop, this.m_MasterBounds.center.z + pivotOffset.z);
		this.m_TotalBounds.center = new Vector3(this.m_MasterBounds.center.x, this.m_MasterBounds.center.y - drop, this.m_MasterBounds.center.z);
		this.m_OriginePosition.Set(this.m_Transform.position.x, this.m_Transform.position.y, this.m_Transform.position.z);
	}

	private void CreateWireFrame()
	{
		// Collects the three corners of every triangle, so m_Lines gets one point per triangle
		// index; each mesh's copy writes from index 0 of m_Lines.
		ArrayList corners = new ArrayList();
		int cornerCount = 0;
		foreach (Mesh mesh in this.m_ListMesh)
		{
			cornerCount += mesh.triangles.Length;
		}
		this.m_Lines = new Vector3[cornerCount];
		foreach (Mesh mesh in this.m_ListMesh)
		{
			Vector3[] vertices = mesh.vertices;
			int[] triangles = mesh.triangles;
			for (int j = 0; j < triangles.Length / 3; j++)
			{
				corners.Add(vertices[triangles[j * 3]]);
				corners.Add(vertices[triangles[j * 3 + 1]]);
				corners.Add(vertices[triangles[j * 3 + 2]]);
			}
			for (int k = 0; k < triangles.Length; k++)
			{
				this.m_Lines[k] = (Vector3)corners[k];
			}
		}
	}

	public GameObject m_GameObject;

	public Transform m_Transform;

	/// <summary>
	/// Shared framing box used by every model in normalized mode.
	/// </summary>
	public Bounds m_MasterBounds;

	/// <summary>
	/// This model's own box; the layout methods move its centre and UseMasterBounds rebuilds it.
	/// </summary>
	public Bounds m_TotalBounds;

	public float m_ZoomDistance;

	public float m_AddZoomDistance;

	public Vector2 m_AddTranslateDistance;

	public List<Mesh> m_ListMesh;

	public Vector3[] m_Lines;

	public List<Renderer> m_ListRenderer;

	public List<List<Material>> m_ListMaterialRenderer;

	public Vector3 m_OriginePosition;
}
