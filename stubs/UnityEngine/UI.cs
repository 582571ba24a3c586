// Stand-in for UnityEngine.UI (Unity's uGUI package): plain, keeps the values set on it and draws nothing; a Button's onClick runs on a click.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		private static Material s_DefaultGraphicMaterial;

		private Material m_Material;

		public virtual Color color { get; set; } = Color.white;

		// Without a material of its own a graphic uses the shared default UI material, as in Unity.
		public virtual Material material
		{
			get
			{
				if (m_Material != null)
				{
					return m_Material;
				}
				if (s_DefaultGraphicMaterial == null)
				{
					s_DefaultGraphicMaterial = new Material(Shader.Find("UI/Default"));
					s_DefaultGraphicMaterial.name = "Default UI Material";
				}
				return s_DefaultGraphicMaterial;
			}
			set { m_Material = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; } = string.Empty;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}

	public struct SpriteState
	{
		public Sprite pressedSprite { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;

		public SpriteState spriteState { get; set; }

		public virtual bool IsInteractable()
		{
			return interactable;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
			{
				return;
			}
			onClick.Invoke();
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class Scrollbar : Selectable
	{
		private float m_Value;

		public float value
		{
			get { return m_Value; }
			set { m_Value = Mathf.Clamp01(value); }
		}
	}

	public class GraphicRaycaster : UIBehaviour
	{
	}

	public struct UIVertex
	{
		public Vector3 position;
	}

	// Holds a graphic's quads: 4 vertices and 2 triangles (0,1,2 and 2,3,0) each.
	public class VertexHelper
	{
		private readonly List<UIVertex> m_Vertices = new List<UIVertex>();
		private readonly List<int> m_Indices = new List<int>();

		public int currentVertCount
		{
			get { return m_Vertices.Count; }
		}

		public int currentIndexCount
		{
			get { return m_Indices.Count; }
		}

		public void SetUIVertex(UIVertex vertex, int i)
		{
			m_Vertices[i] = vertex;
		}

		// One vertex per triangle corner.
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (int index in m_Indices)
			{
				stream.Add(m_Vertices[index]);
			}
		}
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public abstract void ModifyMesh(VertexHelper vh);
	}

	public class Shadow : BaseMeshEffect
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);

		// Nothing is drawn, so no shadow vertices are added.
		public override void ModifyMesh(VertexHelper vh)
		{
		}
	}

	public class Outline : Shadow
	{
	}
}
