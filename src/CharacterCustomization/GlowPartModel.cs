using System;
using UnityEngine;

namespace CharacterCustomization
{
	/// <summary>
	/// Модель тела.
	/// </summary>
	public class GlowPartModel : MonoBehaviour 
	{
		/// <summary>
		/// The part start.
		/// </summary>
		[SerializeField]
		private PartGlow partStart = PartGlow.Hair;

		/// <summary>
		/// Свечение волос.
		/// </summary>
		[SerializeField]
		[Header("Glow:")]
		private GlowPart hair;

		/// <summary>
		/// Свечение головы.
		/// </summary>
		[SerializeField]
		private GlowPart head;

		/// <summary>
		/// The time.
		/// </summary>
		[SerializeField]
		private float time = 1.5f;

		/// <summary>
		/// Часть тела для свечения.
		/// </summary>
		public enum PartGlow
		{
			Start,
			Non,
			Hair,
			Head
		}

		/// <summary>
		/// The start time.
		/// </summary>
		private float startTime;
			
		/// <summary>
		/// Сброс параметров.
		/// </summary>
		private bool reset;

		/// <summary>
		/// Показать только одну часть.
		/// </summary>
		private bool only;

		/// <summary>
		/// The delegate end glow.
		/// </summary>
		private System.Action delegateEndGlow;
		private int countGlowUpdate;

		// Use this for initialization
		void Start () 
		{
			FindModelInChildren();
		}



		/// <summary>
		/// Обновление свечения.
		/// </summary>
		private void GlowUpdate()
		{
			// When only is set, the first tick lights partStart and restores the other part, the
			// second tick restores partStart, fires the callback and stops repeating.
			if(only)
			{
				if(countGlowUpdate == 0)
				{
					if(partStart == PartGlow.Hair )
					{
						SetDefault(head);
						SetGlowAndColorDeffuce(hair);
					}
					else if(partStart == PartGlow.Head)
					{
						SetDefault(hair);
						SetGlowAndColorDeffuce(head);
					}
				}
				else
				{
					if(partStart == PartGlow.Hair )
					{
						SetDefault(hair);
					}
					else if(partStart == PartGlow.Head)
					{
						SetDefault(head);
					}
		
					if(delegateEndGlow != null)
					{
						delegateEndGlow();
					}
					CancelInvoke("GlowUpdate");
					countGlowUpdate = 0;
				}
			}
			else
			{
				// Otherwise three ticks run in turn: hair lit, then head lit with hair restored,
				// then head restored, callback fired and repeating stopped.
				if(countGlowUpdate == 0)
				{
					SetGlowAndColorDeffuce(hair);
				}
				else if(countGlowUpdate == 1)
				{
					SetDefault(hair);
					SetGlowAndColorDeffuce(head);
				}
				else
				{
					SetDefault(head);
					if(delegateEndGlow != null)
					{
						delegateEndGlow();
					}
					CancelInvoke("GlowUpdate");
					countGlowUpdate = 0;
				}
			}

			// This also runs after the reset to 0 in the finishing branches, so the counter is
			// left at 1, not 0; Reset sets it back to 0 before the next run.
			countGlowUpdate ++;
		}

		/// <summary>
		/// Устанавливает свечение.
		/// </summary>
		/// <param name="obj">Object.</param>
		private void SetGlowAndColorDeffuce(GlowPart obj)
		{
			if(obj == null)
			{
				throw new Exception();
			}

			// Clearing the shared glow material's texture keeps the copy made below from carrying
			// a texture left over from an earlier part; the old diffuse texture is passed in
			// through "_Diffuse" instead.
			obj.glowMaterial.mainTexture = null;
			// The current material is saved so SetDefault can put it back; calling this twice
			// without SetDefault in between would save the glow copy instead.
			obj.oldMaterial = obj.model.material;
			obj.model.material = new Material(obj.glowMaterial);
			obj.model.material.SetTexture ("_Diffuse", obj.oldMaterial.mainTexture);
			obj.model.material.SetColor("_Color", obj.oldMaterial.color);
		}

		/// <summary>
		/// Устанавливает свечение.
		/// </summary>
		/// <param name="obj">Object.</param>
		private void SetGlow(GlowPart obj)
		{
			if(obj == null)
			{
				throw new Exception();
			}
			
			// Unlike SetGlowAndColorDeffuce, this assigns glowMaterial itself rather than a copy,
			// so the "_Diffuse" texture is written onto that material.
			obj.oldMaterial = obj.model.material;
			obj.model.material = obj.glowMaterial;
			obj.model.material.SetTexture ("_Diffuse", obj.oldMaterial.mainTexture);
		}

		/// <summary>
		/// Убирает свечение.
		/// </summary>
		/// <param name="obj">Object.</param>
		private void SetDefault(GlowPart obj)
		{
			if(obj == null)
			{
				throw new Exception();
			}

			// Colour and texture are read from the material on the renderer before it is swapped
			// back, so changes made while glowing are carried over to the restored material.
			Color oldColor = obj.model.material.color;
			Texture oldTextuer = obj.model.material.mainTexture;

			obj.model.material = obj.oldMaterial;

			if(obj.oldMaterial.color != oldColor)
			{
				obj.model.material.color = oldColor;
			}

			// A null texture on the glowing material is not copied back, so the restored material
			// keeps its own texture.
			if(oldTextuer != null)
			{
				if(obj.oldMaterial.mainTexture != oldTextuer)
				{
					obj.model.material.mainTexture = oldTextuer;
				}
			}
		}

		/// <summary>
		/// Установить часть тела для свечения.
		/// </summary>
		/// <param name="part">Part.</param>
		public void SetGlowOnly(PartGlow part, System.Action delegateEndGlow)
		{
			// GlowUpdate runs through InvokeRepeating, not as a coroutine.
			CancelInvoke("GlowUpdate");
			countGlowUpdate = 0;
			// Both parts are restored first, so their oldMaterial fields must already be set, as
			// FindModelInChildren does.
			SetDefault(hair);
			SetDefault(head);

			only = true;
			this.partStart = part;
			this.delegateEndGlow = delegateEndGlow;
			//Снова включить свечение.
			Reset(time);
		}

		/// <summary>
		/// Установить время свечения и перезапустить поулсацию.
		/// </summary>
		/// <param name="time">Time.</param>
		public void Reset(float time)
		{
			CancelInvoke("GlowUpdate");
			countGlowUpdate = 0;
			// The first tick runs at once, then one every time seconds.
			InvokeRepeating("GlowUpdate", 0, time);
		}

		/// <summary>
		/// Свечение всех частей по очереди.
		/// </summary>
		public void SetGlowAll (System.Action delegateEndGlow)
		{
			ClearGlow();
			only = false;
			this.delegateEndGlow = delegateEndGlow;
			//Снова включить свечение.
			Reset(time);
		}


		/// <summary>
		/// Находит модель в дочерних элементах.
		/// </summary>
		public void FindModelInChildren()
		{
			// Both GlowPart fields must be assigned in the inspector; clearing the models lets the
			// break below tell when both tags have been found.
			head.model = null;
			hair.model = null;

			SkinnedMeshRenderer[] skinnedMesh = transform.GetComponentsInChildren<SkinnedMeshRenderer>();

			for (int j = 0; j < skinnedMesh.Length; j++)
			{
				if(skinnedMesh[j].tag == "Hair")
				{
					hair.model = skinnedMesh[j].GetComponent<Renderer>();
					hair.oldMaterial = hair.model.material;
				}
				else if(skinnedMesh[j].tag == "Head")
				{
					head.model = skinnedMesh[j].GetComponent<Renderer>();
					head.oldMaterial = head.model.material;
				}
				else
				{
					// The loop stops early only at a renderer tagged neither "Hair" nor "Head"
					// once both are found; with several renderers of one tag, the last one found
					// is kept.
					if(head.model != null && hair.model != null)
						break;
				}
			}
		}
		
		/// <summary>
		/// Устанавливает объект с волосами.
		/// </summary>
		/// <param name="hair">Hair.</param>
		public void SetHairModel(GameObject hair)
		{
			if(hair == null)
			{
				throw new ArgumentNullException();
			}

			// As in FindModelInChildren, oldMaterial is updated from the new model.
			this.hair.model = hair.GetComponent<Renderer>();
			this.hair.oldMaterial = this.hair.model.material;
		}

		/// <summary>
		/// Устанавливает объект с головой.
		/// </summary>
		/// <param name="head">Head.</param>
		public void SetHeadModel(GameObject head)
		{
			if(head == null)
			{
				throw new ArgumentNullException();
			}
			
			this.head.model = head.GetComponent<Renderer>();
			this.head.oldMaterial = this.head.model.material;
		}

		/// <summary>
		/// Очищает свечение.
		/// </summary>
		public void ClearGlow()
		{
			// Materials are restored only when both parts have a saved material; repeating is
			// cancelled either way.
			if(hair != null && hair.oldMaterial != null)
			{
				if(head != null && head.oldMaterial != null)
				{
					countGlowUpdate = 0;
					partStart = PartGlow.Non;
					reset = false;
					SetDefault(hair);
					SetDefault(head);
				}
			}
			
			CancelInvoke("GlowUpdate");
		}
	}

	/// <summary>
	/// Data for one glowing part, set in the inspector.
	/// </summary>
	[Serializable]
	public class GlowPart
	{
		public Material glowMaterial;
		public Material oldMaterial;
		public float sleepPuls;
		public Renderer model;
	}
}
