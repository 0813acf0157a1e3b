
/*
 * Draws one background image that can drift along x and y and can also build up a clockwise
 * rotation value, all driven by a motion string taken from the descriptor. The constructor splits
 * that string into motions and binds each one to a step function. OnUpdate advances every motion's
 * Value by dt, and OnRenderTest adds the x and y Values to the draw position. SetParentLayer must
 * be called before the first update of an x motion, because its wrap check reads the layer width.
 */
namespace GameEngine.Racer.Components
{
	internal class InkBgItem : InkObject
	{
		/// <summary>
		/// This is a class, not a struct, so OnUpdate can pass the Value of a list element by ref
		/// and the change stays in the stored object.
		/// </summary>
		public class BgMotion
		{
			public InkBgItem.BgMotionRate MotionRate;
			public InkBgItem.BgMotionType MotionType;
			public InkBgItem.BgMotionDirection MotionDirection;
			public InkBgItem.MotionFunc MotionFunc;
			public float Value;
		}
		/// <summary>
		/// Multiplied into the speed: Counter reverses the motion, and Num, which is also this
		/// enum's default value, gives zero speed.
		/// </summary>
		public enum BgMotionDirection
		{
			Normal = 1,
			Counter = -1,
			Num = 0
		}
		/// <summary>
		/// Used as speed multipliers and halved in the step functions, so Slow gives 0.5, Medium 1
		/// and Fast 2. None, the default, gives zero speed.
		/// </summary>
		public enum BgMotionRate
		{
			None = 0,
			Slow = 1,
			Medium = 2,
			Fast = 4,
			Num = 5
		}
		public enum BgMotionType
		{
			XMove,
			YMove,
			CwRotation,
			Num
		}
		public delegate void MotionFunc(float dt, InkBgItem.BgMotionRate motionRate, InkBgItem.BgMotionDirection motionDirection, ref float value);
		private BackgroundLayer m_parentLayer;
		private InkImage m_bgItem;
		private System.Collections.Generic.List<InkBgItem.BgMotion> m_motions = new System.Collections.Generic.List<InkBgItem.BgMotion>();
		/// <summary>
		/// Index in m_motions of the motion whose Value offsets drawing on that axis, or -1 if
		/// there is none. If the string names an axis twice, the later motion wins.
		/// </summary>
		private int m_xMoveId = -1;
		private int m_yMoveId = -1;
		private int m_cwRotateId = -1;
		public InkBgItem(InkObject parent, InkDecriptor decriptor, InkImage tmpImage) : base(parent, decriptor)
		{
			this.m_bgItem = tmpImage;
			this.m_bgItem.SetBlending(decriptor.m_blendType);
			// Motions are separated by ';' and fields by ','. A field's length decides its
			// meaning: one char means x or y; two chars use the second char, x, y or w; any three
			// chars mean counter rotation; four or more set the rate by their first letter. For
			// example, "x,slow" gives a Normal XMove at Slow, and "-x,fast" gives a Counter XMove
			// at Fast.
			if (decriptor.m_bgMotion != null && decriptor.m_bgMotion.Length > 0)
			{
				string[] motionTexts = decriptor.m_bgMotion.Split(new char[]
				{
					';'
				});
				for (int i = 0; i < motionTexts.Length; i++)
				{
					string motionText = motionTexts[i];
					InkBgItem.BgMotion bgMotion = new InkBgItem.BgMotion();
					// A motion with no recognised type field keeps this no-op function but still
					// takes a slot in m_motions.
					bgMotion.MotionFunc = new InkBgItem.MotionFunc(this.DummyFunction);
					string[] fields = motionText.Split(new char[]
					{
						','
					});
					for (int j = 0; j < fields.Length; j++)
					{
						string field = fields[j];
						switch (field.Length)
						{
						case 1:
							if (field[0] == 'x')
							{
								// Count is read before the Add below, so it equals the index this
								// motion will get.
								this.m_xMoveId = this.m_motions.Count;
								bgMotion.MotionType = InkBgItem.BgMotionType.XMove;
								bgMotion.MotionDirection = InkBgItem.BgMotionDirection.Normal;
								bgMotion.MotionFunc = new InkBgItem.MotionFunc(this.XMoveFunction);
							}
							else if (field[0] == 'y')
							{
								this.m_yMoveId = this.m_motions.Count;
								bgMotion.MotionType = InkBgItem.BgMotionType.YMove;
								bgMotion.MotionDirection = InkBgItem.BgMotionDirection.Normal;
								bgMotion.MotionFunc = new InkBgItem.MotionFunc(this.YMoveFunction);
							}
							break;
						case 2:
							if (field[1] == 'x')
							{
								this.m_xMoveId = this.m_motions.Count;
								bgMotion.MotionType = InkBgItem.BgMotionType.XMove;
								bgMotion.MotionDirection = InkBgItem.BgMotionDirection.Counter;
								bgMotion.MotionFunc = new InkBgItem.MotionFunc(this.XMoveFunction);
							}
							else if (field[1] == 'y')
							{
								this.m_yMoveId = this.m_motions.Count;
								bgMotion.MotionType = InkBgItem.BgMotionType.YMove;
								bgMotion.MotionDirection = InkBgItem.BgMotionDirection.Counter;
								bgMotion.MotionFunc = new InkBgItem.MotionFunc(this.YMoveFunction);
							}
							else if (field[1] == 'w')
							{
								this.m_cwRotateId = this.m_motions.Count;
								bgMotion.MotionType = InkBgItem.BgMotionType.CwRotation;
								bgMotion.MotionDirection = InkBgItem.BgMotionDirection.Normal;
								bgMotion.MotionFunc = new InkBgItem.MotionFunc(this.CwRotateFunction);
							}
							break;
						case 3:
							this.m_cwRotateId = this.m_motions.Count;
							bgMotion.MotionType = InkBgItem.BgMotionType.CwRotation;
							bgMotion.MotionDirection = InkBgItem.BgMotionDirection.Counter;
							bgMotion.MotionFunc = new InkBgItem.MotionFunc(this.CwRotateFunction);
							break;
						case 0:
							break;
						default:
							if (field[0] == 'n')
							{
								bgMotion.MotionRate = InkBgItem.BgMotionRate.None;
							}
							else if (field[0] == 's')
							{
								bgMotion.MotionRate = InkBgItem.BgMotionRate.Slow;
							}
							else if (field[0] == 'm')
							{
								bgMotion.MotionRate = InkBgItem.BgMotionRate.Medium;
							}
							else if (field[0] == 'f')
							{
								bgMotion.MotionRate = InkBgItem.BgMotionRate.Fast;
							}
							break;
						}
					}
					this.m_motions.Add(bgMotion);
				}
			}
		}
		/// <summary>
		/// Each function updates only its own motion's Value through ref; no motion reads another
		/// motion's Value.
		/// </summary>
		public override void OnUpdate(float dt)
		{
			for (int i = 0; i < this.m_motions.Count; i++)
			{
				this.m_motions[i].MotionFunc(dt, this.m_motions[i].MotionRate, this.m_motions[i].MotionDirection, ref this.m_motions[i].Value);
			}
		}
		/// <summary>
		/// Skips an invisible item or a null image. Only the x and y Values shift the position.
		/// </summary>
		public override void OnRenderTest(float x = 0f, float y = 0f)
		{
			if (!this.Visible)
			{
				return;
			}
			if (this.m_bgItem != null)
			{
				float drawX = x;
				float drawY = y;
				if (this.m_xMoveId != -1)
				{
					drawX += this.m_motions[this.m_xMoveId].Value;
				}
				if (this.m_yMoveId != -1)
				{
					drawY += this.m_motions[this.m_yMoveId].Value;
				}
				this.m_bgItem.OnRenderTest(drawX, drawY);
			}
		}
		/// <summary>
		/// Assumes m_bgItem is set; the constructor has already called SetBlending on it.
		/// </summary>
		public override void SetAlpha(float alpha)
		{
			this.m_bgItem.SetAlpha(alpha);
		}
		public void XMoveFunction(float dt, InkBgItem.BgMotionRate motionRate, InkBgItem.BgMotionDirection motionDirection, ref float value)
		{
			// For example, Normal at Fast gives 1*4/2=2, so value grows by 200 per second; at dt
			// 0.016 that is 3.2.
			float speed = (float)motionDirection * (float)motionRate / 2f;
			value += speed * 100f * dt;
			// Wraps by one layer width per call. With width 800, X 100 and value 705, the sum 805
			// exceeds 800, so value becomes -95.
			if (value + this.m_bgItem.X > this.m_parentLayer.GetWidth())
			{
				value -= this.m_parentLayer.GetWidth();
				return;
			}
			// Adding base.Width delays the left wrap until value plus X plus the width drops below
			// 0.
			if (value + this.m_bgItem.X + base.Width < 0f)
			{
				value += this.m_parentLayer.GetWidth();
			}
		}
		public void YMoveFunction(float dt, InkBgItem.BgMotionRate motionRate, InkBgItem.BgMotionDirection motionDirection, ref float value)
		{
			float speed = (float)motionDirection * (float)motionRate / 2f;
			value += speed * 100f * dt;
		}
		public void CwRotateFunction(float dt, InkBgItem.BgMotionRate motionRate, InkBgItem.BgMotionDirection motionDirection, ref float value)
		{
			float speed = (float)motionDirection * (float)motionRate / 2f;
			// At Medium, 2/2=1, so value grows by 0.785 per second.
			value += speed * 0.785f * dt;
		}
		private void DummyFunction(float dt, InkBgItem.BgMotionRate motionRate, InkBgItem.BgMotionDirection motionDirection, ref float value)
		{
		}
		public System.Collections.Generic.List<InkBgItem.BgMotion> GetMotions()
		{
			return this.m_motions;
		}
		public void SetParentLayer(BackgroundLayer parentLayer)
		{
			this.m_parentLayer = parentLayer;
		}
	}
}
