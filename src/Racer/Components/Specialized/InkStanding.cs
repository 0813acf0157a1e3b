using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;

namespace GameEngine.Racer.Components.Specialized
{
	/// <summary>
	/// One row of the career standings: the driver at the row's place (its default value, 0 for
	/// the top) of the sorted competitors list. The row layout (SE_CAREERMODE_STANDING) holds the
	/// place text, the avatar image, the name text and the points text as elements 0 to 3; the
	/// player's row is drawn over the SE_CAREERMODE_STANDING_PLAYER_BG background.
	/// </summary>
	internal class InkStanding : InkObject
	{
		private int m_position;
		private bool m_isPlayer;
		private InkLayer m_standing;
		private InkLayer m_playerBg;

		public InkStanding(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
		{
			int.TryParse(decriptor.m_defaultValue, out m_position);
			CreateLayers();
		}

		public InkStanding(InkObject parent, InkStanding standing) : base(parent, standing)
		{
			m_position = standing.m_position;
			CreateLayers();
		}

		private void CreateLayers()
		{
			// Each row needs its own texts and images; the background is only drawn, so it is
			// shared.
			m_standing = new InkLayer(this, Globals.s_compLoader.GetScreen(ScreenEnum.SE_CAREERMODE_STANDING).m_layers[0].Value, InkLayer.InkTextsAndImages() | InkLayer.InkUpdatables());
			m_playerBg = Globals.s_compLoader.GetScreen(ScreenEnum.SE_CAREERMODE_STANDING_PLAYER_BG).m_layers[0].Value;
		}

		/// <summary>
		/// Rows past the active competitors are hidden. The player's points are the career road
		/// points, as in SaveGame.SortCompetitors.
		/// </summary>
		public void UpdateStanding()
		{
			var competitors = Globals.s_saveGame.GetAllCompetitorsList();
			Visible = m_position < competitors.Count && competitors[m_position].m_active;
			if (!Visible)
				return;

			EnemyStruct enemy = competitors[m_position];
			m_isPlayer = enemy.m_playerNameID == -1;

			((InkText)m_standing.m_elements[0].Value).SetText((m_position + 1) + ".");
			m_standing.m_elements[1].Value.HandleEvent(m_isPlayer
				? new ValueUpdateEvent(ImageListConstants.ILC_AVATAR, Globals.s_saveGame.GetProfileAvatar(), ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC)
				: new ValueUpdateEvent(ImageListConstants.ILC_OPP_AVATAR, enemy.m_avatarID, ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC));
			((InkText)m_standing.m_elements[2].Value).SetText(m_isPlayer ? Globals.s_saveGame.GetProfileName() : Globals.s_textDict.GetStringById(enemy.m_playerNameID));
			((InkText)m_standing.m_elements[3].Value).SetText((m_isPlayer ? Globals.s_saveGame.GetPlayerCareerRoadPoints() : enemy.m_points).ToString());
		}

		public override void OnRenderTest(float x = 0, float y = 0)
		{
			if (!Visible)
				return;

			if (m_isPlayer)
			{
				m_playerBg.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
			}
			m_standing.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
		}

		/// <summary>
		/// Clipped draw used by the scrolling list for rows cut by its top or bottom edge.
		/// </summary>
		public override void OnRenderTest(float x, float y, float clipRectX, float clipRectY, float clipRectW, float clipRectH)
		{
			if (!Visible)
				return;

			if (m_isPlayer)
			{
				m_playerBg.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY, clipRectX, clipRectY, clipRectW, clipRectH);
			}
			m_standing.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY, clipRectX, clipRectY, clipRectW, clipRectH);
		}

		public override void SetAlpha(float alpha)
		{
			m_playerBg.SetAlpha(alpha);
			m_standing.SetAlpha(alpha);
		}
	}
}
