namespace GameEngine{
	/// <summary>
	/// class for Rectangle with float instead of int
	/// </summary>
	class Rectanglef
    {
		public float X;

		public float Y;

		public float Width;

		public float Height;

		/// <summary>
		/// Copy constructor; the new rectangle shares no state with src.
		/// </summary>
		public Rectanglef (Rectanglef src) : this () {
			this.X = src.X;
			this.Y = src.Y;
			this.Width = src.Width;
			this.Height = src.Height;
		}
		public Rectanglef () { }
		public Rectanglef (float x, float y , float w , float h ) 
		{
			this.X = x;
			this.Y = y;
			this.Width = w;
			this.Height = h;

		}
	}
}
