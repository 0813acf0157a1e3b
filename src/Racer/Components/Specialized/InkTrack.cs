/*
 * List entry showing one music track's number, author and name; a fade effect owned by this entry
 * changes it through its alpha.
 */
using GameEngine.Engine;
using GameEngine.Racer.Components.Effects;

namespace GameEngine.Racer.Components.Specialized
{
	internal class InkTrack : InkListComponent
	{
		private float m_alpha;

		public InkTrack(InkObject parent, int trackId) : base(parent, ScreenEnum.SE_MUSIC_COMPONENT, EInkType.EIK_LIST_COMPONENT, -1)
		{
			SetEffect(InkEffect.CreateInkEffect(InkEffect.InkEffectType.IET_FADE, null));
			((InkFadeEffect)GetEffect(InkEffect.InkEffectType.IET_FADE)).SetOwner(this);

			// trackId is zero-based; the number shows one-based over the track count, both padded
			// to two digits, e.g. trackId 2 of 12 reads 03/12.
			MusicData data					= Globals.s_musicDataLoader.GetTrackData(trackId);
			//Set Number
			((InkText)m_component.m_elements[0].Value).SetText($"{trackId + 1:D2}/{Globals.s_musicDataLoader.GetNumberOfTracks():D2}");
			//Set author
			((InkText)m_component.m_elements[1].Value).SetText(data.Author);
			//Set music name
			((InkText)m_component.m_elements[2].Value).SetText(data.MusicNameSingleLine);
		}

		public override float GetAlpha()
		{
			return m_alpha;
		}

		public override void SetAlpha(float alpha)
		{
			// Clamped to 0..1, e.g. 1.5 becomes 1, and the clamped value is passed on to the inner
			// component.
			m_alpha = Tools.Clamp(alpha, 0.0f, 1.0f);
			m_component.SetAlpha(m_alpha);
		}
	}
}
