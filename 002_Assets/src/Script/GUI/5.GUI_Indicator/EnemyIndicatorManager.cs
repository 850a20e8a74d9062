/*
 * Shows edge-of-screen markers that point at enemy units outside the UI view. Each enemy reported
 * through the UnitEnemy subscription is wrapped in a Spectator. The Spectator stays in a static
 * set until its unit's pool deactivation removes it. Activate must run first: it enables the
 * per-frame proxy, subscribes to ConflictSideEnemy and computes the screen bound. Each Update
 * projects every spectator into UI space and groups the offscreen ones by nearby border points. It
 * then reuses or fetches one indicator per group and hands back the indicators left over from the
 * last frame.
 */
using BriteVel;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Rendering;
using Property = EldeVio.Battle.Property;

namespace Battle.GUI
{
	public class EnemyIndicatorManager : MonoSingleton<EnemyIndicatorManager, MonoProxyUpdateDestroy>, ISubscriberDataOnly<UnitEnemy>
	{
		/// <summary>
		/// Squared-distance threshold for merging. Two border points closer than about 0.224 units
		/// (0.224² ≈ 0.05) share one indicator.
		/// </summary>
		private const float INDICATOR_COMBINE_MINIMUM = 0.05f;

		/// <summary>
		/// Rectangle in UI world space, set by Activate. Update tests positions against it and
		/// projects offscreen ones onto its border.
		/// </summary>
		private static Bound2D screenBound;

		/// <summary>
		/// Every tracked enemy. Update reads it through its Cache array, and spectators remove
		/// themselves when their unit is deactivated.
		/// </summary>
		private static HashSetCached<Spectator> enemySpectratorsSet = new HashSetCached<Spectator>();

		/// <summary>
		/// Indicators shown last frame. Update pops them for reuse, releases whatever is left, then
		/// replaces the stack with this frame's indicators.
		/// </summary>
		private static Stack<IIndicator> activeEnemyIndicator = new Stack<IIndicator>();

		/// <summary>
		/// Update needs three things from an indicator: SetData fills it, GetMonoCached exposes its
		/// transform for placement, and Acquire is called once it is no longer needed.
		/// </summary>
		public interface IIndicator
		{
			void SetData(Data data);
			MonoCached GetMonoCached();
			void Acquire();
		}

		/// <summary>
		/// Group summary built by Collection.BuildIndicatorData: the OR of all member elements and
		/// how many enemies the group holds.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 1)]
		public struct Data
		{
			public Property.Element elements { get; private set; }
			public int number { get; private set; }

			public Data(Property.Element elements, int number) : this()
			{
				this.elements = elements;
				this.number = number;
			}

			/// <summary>
			/// Maps the element mask to three ring colours: outer (a), middle (b) and inner (c). A
			/// single element fills all three with its colour. A pair gives the first listed colour
			/// to a and the second to b and c, e.g. Fire|Water gives red, blue, blue. Any other
			/// mask, including all three elements or None, falls to the default red, green, blue.
			/// </summary>
			public void ElmentsToColor(out Color a, out Color b, out Color c)
			{
				Color red = Color.red;
				Color blue = Color.blue;
				Color green = Color.green;
				switch (elements)
				{
					case Property.Element.Fire:
						a = (b = (c = red));
						break;
					case Property.Element.Wood:
						a = (b = (c = green));
						break;
					case Property.Element.Water:
						a = (b = (c = blue));
						break;
					case Property.Element.Fire | Property.Element.Water:
						a = red;
						b = (c = blue);
						break;
					case Property.Element.Fire | Property.Element.Wood:
						a = red;
						b = (c = green);
						break;
					case Property.Element.Water | Property.Element.Wood:
						a = blue;
						b = (c = green);
						break;
					default:
						a = red;
						b = green;
						c = blue;
						break;
				}
			}
		}

		/// <summary>
		/// Square marker whose mesh has three concentric rings coloured from Data, with a number
		/// label on top.
		/// </summary>
		private class Indicator : PoolItemList<Indicator>, IIndicator
		{
			public const float SIZE = 0.75f;

			[HideInInspector]
			[SerializeField]
			private Mesh mesh;

			[HideInInspector]
			[SerializeField]
			private FontGenerator number;

			protected override void PoolEventInternal(PoolEvent poolEvent)
			{
				switch (poolEvent)
				{
					// Runs for the prefab. It builds the source mesh and sets up the renderer with
					// shadows and probes off. The vertex-colour material makes the colours written
					// in SetData visible.
					case PoolEvent.Prefab:
						{
							BuildMesh();
							base.gameObject.AddComponent<MeshFilter>();
							MeshRenderer meshRenderer = base.gameObject.AddComponent<MeshRenderer>();
							meshRenderer.shadowCastingMode = ShadowCastingMode.Off;
							meshRenderer.receiveShadows = false;
							meshRenderer.reflectionProbeUsage = ReflectionProbeUsage.Off;
							meshRenderer.sharedMaterial = MaterialPool.BuildMaterial(MaterialPool.Type.VertexColorAlpha);
							meshRenderer.useLightProbes = false;
							break;
						}

					case PoolEvent.Awake:
						{
							// Each instance clones the mesh, because SetData writes per-instance
							// vertex colours that would otherwise change every indicator sharing
							// it. OnDestroy destroys this clone.
							mesh = UnityEngine.Object.Instantiate(mesh);
							base.gameObject.GetComponent<MeshFilter>().sharedMesh = mesh;
							FontGenerator.Settings settings = new FontGenerator.Settings("0", 0.5625f);
							settings.anchor = new Vector3(0.5f, 0.5f);
							number = FontGeneratorDynamic.Build<FontType.FontAwsome>(settings);
							// The label sits 1e-5 in front of the rings and is centred by the 0.5
							// anchor.
							AddChild(number.selfTransform, new Vector3(0f, 0f, -1E-05f));
							Viewport<ViewUI>.AssignToView(number);
							break;
						}
				}
			}

			/// <summary>
			/// Builds 12 vertices as three squares around the origin, each with half-size 0.375
			/// times its scale. Ring 0 has scale 2 (half 0.75), ring 1 about 1.667 (half 0.625) and
			/// ring 2 about 1.333 (half 0.5). Each ring is two triangles, (0,1,3) and (1,2,3),
			/// giving 18 indices. All rings lie at z 0 and overlap, outer first.
			/// </summary>
			private void BuildMesh()
			{
				float half = 0.375f;
				Vector2[] corners = new Vector2[4]
				{
					new Vector2(-half, -half),
					new Vector2(-half, half),
					new Vector2(half, half),
					new Vector2(half, -half)
				};
				Vector3[] vertices = new Vector3[corners.Length * 3];
				int[] triangles = new int[18];
				int ring = 0;
				int triangleIndex = 0;
				while (ring < 3)
				{
					float scale = 1f + (1f - (float)ring / 3f);
					int vertexIndex = ring * 4;
					int vertexEnd = vertexIndex + 4;
					int corner = 0;
					while (vertexIndex < vertexEnd)
					{
						vertices[vertexIndex] = corners[corner] * scale;
						vertexIndex++;
						corner++;
					}
					int baseVertex = ring * 4;
					triangles[triangleIndex] = baseVertex;
					triangles[triangleIndex + 1] = baseVertex + 1;
					triangles[triangleIndex + 2] = baseVertex + 3;
					triangles[triangleIndex + 3] = baseVertex + 1;
					triangles[triangleIndex + 4] = baseVertex + 2;
					triangles[triangleIndex + 5] = baseVertex + 3;
					ring++;
					triangleIndex += 6;
				}
				mesh = new Mesh();
				mesh.vertices = vertices;
				mesh.triangles = triangles;
			}

			/// <summary>
			/// Destroys the cloned mesh this instance owns; Unity does not free mesh assets
			/// together with the GameObject.
			/// </summary>
			private void OnDestroy()
			{
				UnityEngine.Object.Destroy(mesh);
			}

			public void SetBufferSize(int buffSize)
			{
				bufferSize = buffSize;
			}

			public MonoCached GetMonoCached()
			{
				return this;
			}

			/// <summary>
			/// Vertex colours follow BuildMesh's order, four per ring: a for the outer square, b
			/// for the middle, c for the inner. The label shows the group's enemy count.
			/// </summary>
			public void SetData(Data data)
			{
				Color a, b, c;
				data.ElmentsToColor(out a, out b, out c);
				Color[] colors = new Color[12]
				{
					a,
					a,
					a,
					a,
					b,
					b,
					b,
					b,
					c,
					c,
					c,
					c
				};
				mesh.colors = colors;
				number.Text = data.number.ToString();
			}
		}

		/// <summary>
		/// Holds one enemy unit and the element read from it at construction. The constructor
		/// subscribes it to the unit's pool events, which is how it later removes itself from the
		/// set.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 1)]
		private struct Spectator : ISubscriberDataOnly<PoolEvent>
		{
			/// <summary>
			/// Group of offscreen spectators sharing one border spot, plus the indicator's position
			/// and rotation. It is a struct but its list is a reference, so copies taken from the
			/// collections list still add into the same group.
			/// </summary>
			public struct Collection : IComparable<Collection>
			{
				public Vector3 position;

				public Quaternion rotation;

				private List<Spectator> list;

				public Collection(Vector2 position, Quaternion rotation)
				{
					this.rotation = rotation;
					this.position = position;
					list = new List<Spectator>();
				}

				/// <summary>
				/// Orders by member count, descending. A collection with more spectators sorts
				/// before one with fewer, so List.Sort puts the biggest groups first.
				/// </summary>
				int IComparable<Collection>.CompareTo(Collection other)
				{
					if (other.list.Count > list.Count)
					{
						return 1;
					}

					if (other.list.Count < list.Count)
					{
						return -1;
					}

					return 0;
				}

				public void Add(Spectator spectrator)
				{
					list.Add(spectrator);
				}

				/// <summary>
				/// ORs every member's element together. For example, two Fire enemies and one Water
				/// give Fire|Water with number 3.
				/// </summary>
				public Data BuildIndicatorData()
				{
					Property.Element elements = Property.Element.None;
					for (int i = 0; i < list.Count; i++)
					{
						elements |= list[i].unitElement;
					}

					return new Data(elements, list.Count);
				}
			}

			public UnitBase unit { get; private set; }

			public Property.Element unitElement { get; private set; }

			public Spectator(UnitBase unit) : this()
			{
				this.unit = unit;
				// The element is copied once here; later changes to the unit's property do not
				// reach this spectator.
				unitElement = this.unit.Property.e;
				this.unit.SubscriberPoolAdd(this);
			}

			void ISubscriberDataOnly<PoolEvent>.Event(PoolEvent eventData)
			{
				switch (eventData)
				{
				// On deactivation the spectator unsubscribes and leaves the set, so the pooled
				// unit no longer gets an indicator.
				case PoolEvent.Deactivated:
					unit.SubscriberPoolRemove(this);
					enemySpectratorsSet.Remove(this);
					break;
				}
			}
		}

		/// <summary>
		/// Called for each enemy that ConflictSideEnemy reports once Activate has subscribed this
		/// instance; a new spectator is wrapped around it.
		/// </summary>
		void ISubscriberDataOnly<UnitEnemy>.Event(UnitEnemy eventData)
		{
			enemySpectratorsSet.Add(new Spectator(eventData));
		}

		/// <summary>
		/// Must precede updates, since screenBound is set only here. The bound spans viewport 0.001
		/// to 0.999, with its lower corner raised by 2 world units.
		/// </summary>
		public static void Activate()
		{
			Instance.SetActive(true);
			ConflictSideEnemy.SubscriberAdd(Instance);
			Vector2 a = Viewport<ViewUI>.ViewportToWorld(new Vector2(0.001f, 0.001f)) + new Vector3(0f, 2f);
			Vector2 b = Viewport<ViewUI>.ViewportToWorld(new Vector2(0.999f, 0.999f));
			screenBound = new Bound2D(a, b);
		}

		private void SetActive(bool value)
		{
			((Behaviour)monoProxy).enabled = value;
		}

		public override void ProxyEvent(MonoEvent monoEvent)
		{
			base.ProxyEvent(monoEvent);
			switch (monoEvent)
			{
				case MonoEvent.Update:
					{
						// Pass 1 moves each enemy from game-view to UI-view space by adding the UI
						// position and subtracting the game-view position, then tests it against
						// the bound.
						List<Spectator> offscreen = new List<Spectator>(enemySpectratorsSet.Count);
						Spectator[] cache = enemySpectratorsSet.Cache;
						Vector2 gamePosition = Viewport<ViewGame>.Position;
						Vector2 uiPosition = Viewport<ViewUI>.Position;
						int index = 0;
						int count = cache.Length;
						while (index < count)
						{
							Spectator spectator = cache[index];
							if (!screenBound.IsInside(uiPosition + spectator.unit.PosXY - gamePosition))
							{
								offscreen.Add(spectator);
							}
							index++;
						}
						Stack<IIndicator> nextIndicators = new Stack<IIndicator>(activeEnemyIndicator.Count);
						List<Spectator.Collection> collections = new List<Spectator.Collection>();
						for (int i = 0; i < offscreen.Count; i++)
						{
							Spectator offscreenSpectator = offscreen[i];
							// Pass 2 aims at DamagePoint rather than PosXY. The point
							// FindPointOnBorder returns becomes the marker position, and the
							// direction from the enemy to that point sets its rotation.
							Vector2 target = uiPosition + offscreenSpectator.unit.DamagePoint - gamePosition;
							Vector2 borderPoint = screenBound.FindPointOnBorder(target);
							Vector3 direction = (borderPoint - target).normalized;
							Vector2 borderPosition = borderPoint;
							Spectator.Collection group = new Spectator.Collection();
							bool found = false;
							// Linear search for a group within the merge threshold. The first
							// match wins, so group membership depends on the order spectators
							// appear in the cache.
							for (int j = 0; j < collections.Count; j++)
							{
								Spectator.Collection existing = collections[j];
								if (((Vector3)borderPosition - existing.position).sqrMagnitude < INDICATOR_COMBINE_MINIMUM)
								{
									group = existing;
									found = true;
									break;
								}
							}
							if (!found)
							{
								// LookRotation with forward on z turns the marker so its up axis
								// follows direction.
								group = new Spectator.Collection(borderPosition, Quaternion.LookRotation(Vector3.forward, direction));
								collections.Add(group);
							}
							group.Add(offscreenSpectator);
						}
						// Largest groups come first, so they get the depths closest to 0 below.
						collections.Sort();
						for (int k = 0; k < collections.Count; k++)
						{
							IIndicator indicator;
							// Last frame's indicators are reused before any new ones are fetched
							// from the pool.
							if (activeEnemyIndicator.Count > 0)
							{
								indicator = activeEnemyIndicator.Pop();
							}
							else
							{
								indicator = PoolItemList<EnemyIndicator>.Fetch();
							}
							Spectator.Collection collection = collections[k];
							Vector3 indicatorPosition = collection.position;
							// Each indicator gets its own depth of k times 0.01, so overlapping
							// markers never share one; e.g. the third group sits at z 0.02.
							indicatorPosition.z = (float)k * 0.01f;
							MonoCached monoCached = indicator.GetMonoCached();
							monoCached.selfTransform.rotation = collection.rotation;
							Viewport<ViewUI>.SetObjectGlobalPos(monoCached, indicatorPosition, 9);
							indicator.SetData(collection.BuildIndicatorData());
							nextIndicators.Push(indicator);
						}
						// Whatever was not popped is not needed this frame and is handed back
						// through Acquire.
						foreach (IIndicator item in activeEnemyIndicator)
						{
							item.Acquire();
						}
						activeEnemyIndicator = nextIndicators;
						break;
					}

				// Replaces the static state so a later instance starts with no spectators or
				// indicators.
				case MonoEvent.Destroy:
					enemySpectratorsSet = new HashSetCached<Spectator>();
					activeEnemyIndicator = new Stack<IIndicator>();
					break;
			}
		}

		protected override void MonoSingletonClear()
		{
			enemySpectratorsSet = new HashSetCached<Spectator>();
			activeEnemyIndicator = new Stack<IIndicator>();
		}
	}
}
