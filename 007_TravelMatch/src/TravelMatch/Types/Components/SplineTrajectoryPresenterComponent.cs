/*
 * Draws the owner spline as a strip, textured or plain, through a SplinePresenter added to the
 * owner's CompoundPresenter. Each property setter mirrors its value into that presenter. The
 * presenter builds a pooled render object from sampled points and normals on each GetRenderObject
 * call. Attachment happens in OnOwnerChanged when the owner is already under the current root,
 * otherwise on the first Update, and wasApplied prevents a second add.
 */
using Lime;
using System.Collections.Generic;
using System.Linq;
using Yuzu;

namespace TravelMatch.Types.Components
{
	[TangerineRegisterComponent]
	[AllowedComponentOwnerTypes(typeof(Spline))]
	public class SplineTrajectoryPresenterComponent : NodeBehavior
	{
		bool wasCloned = false;
		
		SplinePresenter presenter = new SplinePresenter();

		private float thickness;
		[YuzuMember]
		public float Thickness
		{
			get => thickness;
			set
			{
				if (thickness != value)
				{
					thickness = value;
					presenter.Thickness = thickness;
				}
			}
		}

		private float step;
		[YuzuMember]
		public float Step
		{
			get => step;
			set
			{
				if (step != value)
				{
					// Non-positive values are stored as 1, so setting 0 or -5 yields Step 1 and
					// presenter.Step is at least 1.
					if (value <= 0)
					{
						value = 1;
					}

					step = value;
					presenter.Step = step;
				}
			}
		}

		private Color4 color;
		[YuzuMember]
		public Color4 Color
		{
			get => color;
			set
			{
				if (color != value)
				{
					color = value;
					presenter.Color = color;
				}
			}
		}

		private ITexture texture;
		[YuzuMember]
		public ITexture Texture
		{
			get => texture;
			set
			{
				if (texture != value)
				{
					texture = value;
					presenter.Texture = texture;
				}
			}
		}

		private float tiling;
		[YuzuMember]
		public float Tiling
		{
			get => tiling;
			set
			{
				if (tiling != value)
				{
					tiling = value;
					presenter.Tiling = tiling;
				}
			}
		}

		private float tileOffset;
		[YuzuMember]
		public float TileOffset
		{
			get => tileOffset;
			set
			{
				if (tileOffset != value)
				{
					tileOffset = value;
					presenter.TileOffset = tileOffset;
				}
			}
		}

		private bool constTiling;
		[YuzuMember]
		public bool ConstTiling 
		{ 
			get=> constTiling;
			set
			{
				if (constTiling != value)
				{
					constTiling = value;
					presenter.ConstTiling = constTiling;
				}
			}
		}

		private int tileCount;
		[YuzuMember]
		public int TileCount
		{
			get => tileCount;
			set
			{
				if (tileCount != value)
				{
					tileCount = value;
					presenter.TileCount = tileCount;
				}
			}
		}

		private bool swapUV;
		[YuzuMember]
		public bool SwapUV
		{
			get => swapUV;
			set
			{
				if (swapUV != value)
				{
					swapUV = value;
					presenter.SwapUV = swapUV;
				}
			}
		}

		private bool invertU;
		[YuzuMember]
		public bool InvertU
		{
			get => invertU;
			set
			{
				if (invertU != value)
				{
					invertU = value;
					presenter.InvertU = invertU;
				}
			}
		}

		private bool invertV;
		[YuzuMember]
		public bool InvertV
		{
			get => invertV;
			set
			{
				if (invertV != value)
				{
					invertV = value;
					presenter.InvertV = invertV;
				}
			}
		}

		private bool clamp;
		[YuzuMember]
		public bool Clamp
		{
			get => clamp;
			set
			{
				if (clamp != value)
				{
					clamp = value;
					presenter.Clamp = clamp;
				}
			}
		}

		private bool useParentColor;
		[YuzuMember]
		public bool UseParentColor
		{ 
			get=> useParentColor;
			set
			{
				if (useParentColor != value)
				{
					useParentColor = value;
					presenter.UseParentColor = useParentColor;
				}
			}
		}

		private bool showEndPoints;
		[YuzuMember]
		public bool ShowEndPoints
		{
			get => showEndPoints;
			set
			{
				if (showEndPoints != value)
				{
					showEndPoints = value;
					presenter.ShowEndPoints = showEndPoints;
				}
			}
		}

		private float endPointRadius;
		[YuzuMember]
		public float EndPointRadius
		{
			get => endPointRadius;
			set
			{
				if (endPointRadius != value)
				{
					endPointRadius = value;
					presenter.EndPointRadius = endPointRadius;
				}
			}
		}

		public SplineTrajectoryPresenterComponent()
		{
			// Defaults go through the setters so the presenter receives them too. Every other
			// property keeps its type default, so Texture is null and the strip is drawn
			// untextured.
			Thickness = 30;
			Color = Color4.White;
			Step = 30;
			Tiling = 1;
		}

		protected override void OnOwnerChanged(Node oldOwner)
		{
			base.OnOwnerChanged(oldOwner);

			if (oldOwner != null)
			{
				// Detaching clears the old owner's RenderChainBuilder and removes this presenter
				// from it. It also resets wasApplied so a later Update can attach to a new owner.
				oldOwner.RenderChainBuilder = null;
				oldOwner.CompoundPresenter.Remove(presenter);
				wasApplied = false;
			}

			// Attaches at once only when the owner is under the current root; otherwise Update
			// attaches on the next frame. Assigning the owner as RenderChainBuilder makes the node
			// its own render chain builder.
			if (Owner != null && Owner.DescendantOf(WidgetContext.Current.Root))
			{
				Owner.CompoundPresenter.Add(presenter);
				Owner.RenderChainBuilder = Owner;
				wasApplied = true;
			}
		}

		bool wasApplied = false;
		public override void Update(float delta)
		{
			if (wasCloned)
			{
				wasCloned = false;
				Owner.CompoundPresenter.Remove(Owner.CompoundPresenter.OfType<SplinePresenter>().FirstOrDefault());
			}

			base.Update(delta);

			if (wasApplied)
			{
				return;
			}

			wasApplied = true;
			Owner.RenderChainBuilder = Owner;
			Owner.CompoundPresenter.Add(presenter);
		}

		[NodeComponentDontSerialize]
		public class SplinePresenter : IPresenter
		{
			/// <summary>
			/// Copies of the component's settings, filled by its setters and read fresh on each
			/// GetRenderObject call.
			/// </summary>
			public float Thickness;
			public float Tiling;
			public float Step;
			public Color4 Color;
			public ITexture Texture;
			public float TileOffset;
			public bool SwapUV;
			public bool Clamp;
			public int TileCount;
			public bool ConstTiling;
			public bool InvertU;
			public bool InvertV;
			public bool UseParentColor;
			public bool ShowEndPoints;
			public float EndPointRadius;

			/// <summary>
			/// Samples the spline with CalcPoints(Step) and gives each point a normal perpendicular
			/// to the sum of its incoming and outgoing segments, so the edges bend evenly at
			/// corners. For points (0,0),(10,0),(10,10) the middle sum is (10,10), with normal
			/// about (-0.71,0.71); the first point has only (10,0) and gets (0,1). Length sums the
			/// segment lengths for texture mapping.
			/// </summary>
			public Lime.RenderObject GetRenderObject(Node node)
			{
				float length = 0;
				var ro = RenderObjectPool<RenderObject>.Acquire();
				var spline = node as Spline;

				ro.CaptureRenderState(spline);
				ro.Vertices = spline.CalcPoints(Step).ToList();
				// For closed splines the first sample is dropped and neighbour indices wrap
				// around, so the first and last points pair with each other.
				if (spline.Closed)
				{
					ro.Vertices.RemoveAt(0);
				}
				for (int i = 0; i < ro.Vertices.Count; i++)
				{
					var normal = Vector2.Zero;
					int next = spline.Closed && i + 1 >= ro.Vertices.Count ? 0 : i + 1;
					if (next < ro.Vertices.Count)
					{
						var vectorNext = ro.Vertices[next] - ro.Vertices[i];
						normal += vectorNext;

						length += vectorNext.Length;
					}
					int prev = spline.Closed && i == 0 ? ro.Vertices.Count - 1 : i - 1;
					if (prev >= 0)
					{
						normal += ro.Vertices[i] - ro.Vertices[prev];
					}
					ro.Normals.Add(GetVectorNormal(normal));
				}
				// Appending copies of the first vertex and normal adds the closing segment, so
				// Render draws a quad from the last point back to the first.
				if (spline.Closed)
				{
					ro.Vertices.Add(ro.Vertices.First());
					ro.Normals.Add(ro.Normals.First());
				}

				ro.Length = length;
				ro.Closed = spline.Closed;
				ro.Clamp = Clamp;
				ro.Color = UseParentColor ? spline.GlobalColor * Color : Color;
				ro.Thickness = Thickness;
				ro.Texture = Texture;
				ro.Tiling = Tiling;
				ro.TileCount = TileCount;
				ro.ConstTiling = ConstTiling;
				ro.TileOffset = TileOffset;
				ro.SwapUV = SwapUV;
				ro.InvertU = InvertU;
				ro.InvertV = InvertV;
				ro.ShowEndPoints = ShowEndPoints;
				ro.EndPointRadius = EndPointRadius;
				return ro;
			}

			static Vector2 GetVectorNormal(Vector2 v)
			{
				return new Vector2(-v.Y, v.X).Normalized;
			}

			public bool PartialHitTest(Node node, ref HitTestArgs args)
			{
				return false;
			}

			public IPresenter Clone()
			{
				// MemberwiseClone is shallow, so the clone shares the same Texture instance.
				return MemberwiseClone() as IPresenter;
			}

			public class RenderObject : WidgetRenderObject
			{
				public List<Vector2> Vertices = new List<Vector2>();
				public List<Vector2> Normals = new List<Vector2>();
				public bool Closed;
				public float Thickness;
				public ITexture Texture;
				public Color4 Color;
				public float Tiling;
				public float TileOffset;
				public bool SwapUV;
				public bool Clamp;
				public float Length;
				public bool ConstTiling;
				public int TileCount;
				public bool InvertU;
				public bool InvertV;
				public bool ShowEndPoints;
				public float EndPointRadius;

				/// <summary>
				/// Vertices is replaced on each call but Normals is appended to, so both are
				/// cleared before the pooled object is reused.
				/// </summary>
				protected override void OnRelease()
				{
					Vertices.Clear();
					Normals.Clear();
				}

				public override void Render()
				{
					PrepareRenderState();
					// uVec carries the coordinate along the strip and vVec the one across it.
					// SwapUV exchanges their axes, and InvertU or InvertV flips their sign.
					var uVec = (SwapUV ? Vector2.Right : Vector2.Down) * (InvertU ? -1 : 1);
					var vVec = (SwapUV ? Vector2.Down : Vector2.Right) * (InvertV ? -1 : 1);
					if (Vertices.Count < 2)
					{
						return;
					}

					float vDone = 0;
					for (int i = 0; i < Vertices.Count - 1; i++)
					{
						Vector2 prev = Vertices[i];
						Vector2 next = Vertices[i + 1];
						// Each segment becomes a quad whose corners sit half the thickness to
						// either side of its endpoints, along their normals.
						Vector2 normalPrev = Normals[i] * Thickness / 2;
						Vector2 normalNext = Normals[i + 1] * Thickness / 2;
						if (Texture != null)
						{
							float uv0, uv1;
							int ts;

							ts = SwapUV ? Texture.ImageSize.Width : Texture.ImageSize.Height;
							// Clamp or ConstTiling fit a whole number of repeats to the full
							// length: TileCount with ConstTiling, otherwise Length / texture size
							// * Tiling truncated. For example, Length 250, size 100 and Tiling 1
							// give 2 repeats, so the segment from 100 to 150 spans 0.8 to 1.2 plus
							// TileOffset.
							if (Clamp || ConstTiling)
							{
								int tc;

								tc = ConstTiling ? TileCount : (int)(Length / ts * Tiling);
								uv0 = vDone / Length * tc + TileOffset;
								vDone += (next - prev).Length;
								uv1 = vDone / Length * tc + TileOffset;
							}
							else
							{
								// Otherwise the coordinate is the distance travelled over the
								// texture width times Tiling. For example, 128 units on a 64-wide
								// texture at Tiling 1 gives 2, even when SwapUV is set.
								uv0 = vDone / Texture.ImageSize.Width * Tiling + TileOffset;
								vDone += (next - prev).Length;
								uv1 = vDone / Texture.ImageSize.Width * Tiling + TileOffset;
							}

							DrawQuadTextured(prev - normalPrev, prev + normalPrev, next + normalNext,
								next - normalNext, uv0, uv1, uVec, vVec);
						}
						else
						{
							DrawQuad(prev - normalPrev, prev + normalPrev, next + normalNext, next - normalNext);
						}
					}
					if (!Closed && ShowEndPoints)
					{
						Renderer.DrawRound(Vertices[0], EndPointRadius, 32, Color);
						Renderer.DrawRound(Vertices[Vertices.Count - 1], EndPointRadius, 32, Color);
					}
				}

				void DrawQuadTextured(Vector2 a, Vector2 b, Vector2 c, Vector2 d, float uv0, float uv1, Vector2 uVec, Vector2 vVec)
				{
					// a and b lie on the two edges at the segment start and take across-strip
					// coordinates 0 and 1. c and d do the same at the segment end, forming one
					// triangle fan.
					Vertex[] vertices = new[] {
						new Vertex { Pos = a, Color = Color, UV1 = uv0 * uVec },
						new Vertex { Pos = b, Color = Color, UV1 = uv0 * uVec + vVec },
						new Vertex { Pos = c, Color = Color, UV1 = uv1 * uVec + vVec },
						new Vertex { Pos = d, Color = Color, UV1 = uv1 * uVec },
					};
					Renderer.DrawTriangleFan(Texture, null, vertices, vertices.Length);
				}

				void DrawQuad(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
				{
					Vertex[] vertices = new[] {
						new Vertex { Pos = a, Color = Color },
						new Vertex { Pos = b, Color = Color },
						new Vertex { Pos = c, Color = Color },
						new Vertex { Pos = d, Color = Color },
					};
					Renderer.DrawTriangleFan(null, null, vertices, vertices.Length);
				}
			}
		}
	}
}
