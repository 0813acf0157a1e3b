namespace GameEngine.Racer.Components.Specialized
{
	/// <summary>
	/// Backdrop image of a race background layer: the image named by the label, fitted to the
	/// element's box.
	/// </summary>
	internal class InkRaceBackground : InkPreview
	{
		public InkRaceBackground(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
		{
		}
	}
}
