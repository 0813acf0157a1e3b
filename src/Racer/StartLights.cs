/*
 * Draws a row of three identical start lights whose colour follows the countdown step, and plays a
 * countdown sound when the step changes. Steps 3 and 2 show red, 1 shows orange, 0 shows green,
 * and -1 hides the row.
 */
namespace GameEngine.Racer
{
	// class StartLights
	// represent semaphore on race start

	class StartLights : GameObject
	{
		GameEngine.Engine.audio.Sfx  m_countSfx;
		GameEngine.Engine.audio.Sfx  m_countFinalSfx;

		//Semaphore light step
		int  m_lightsStep = 3;

		GameEngine.Engine.Image  m_tmpImage;

		GameEngine.Engine.Image  m_redLight;
		GameEngine.Engine.Image  m_orangeLight;
		GameEngine.Engine.Image  m_greenLight;

		public StartLights()
        {
			m_redLight = GameEngine.Engine.ResourceManager.GetInstance().GetImage("start_light_red.png");
			m_orangeLight = GameEngine.Engine.ResourceManager.GetInstance().GetImage("start_light_orange.png");
			m_greenLight = GameEngine.Engine.ResourceManager.GetInstance().GetImage("start_light_green.png");

			m_countFinalSfx = Globals.s_soundManager.LoadSfx(@"snd/sfx/countdown_final");
			m_countSfx = Globals.s_soundManager.LoadSfx(@"snd/sfx/countdown_0");
        }

		/// <summary>
		/// A sound plays only when the step changes to a non-negative value, with the final sound
		/// at 0. The field starts at 3, so setting 3 first is silent; negative steps are still
		/// stored.
		/// </summary>
		public void SetStartLigthsStep( int step )
		{
			if(m_lightsStep != step && step >= 0)
            {
				if (step == 0)
					Globals.s_soundManager.PlaySfx( m_countFinalSfx, false);
				else
					Globals.s_soundManager.PlaySfx( m_countSfx, false );
			}

			m_lightsStep = step;
		}

		public void OnRender(int xPos, int yPos)
        {
			switch (m_lightsStep)
			{
				case -1: //countdown is over
					return;
				case 0:
					m_tmpImage = m_greenLight;
					break;
				case 1:
					m_tmpImage = m_orangeLight;
					break;
				case 2:
				case 3:
					m_tmpImage = m_redLight;
					break;
            }

			// xPos is the row centre, and the first light starts 1.5 widths to its left; for
			// example, a width of 40 with xPos 400 places the lights at 340, 380 and 420.
			int xPosFirstLight = (int)(xPos - m_tmpImage.GetWidth() * 1.5f);
			for(int i=0; i<3; i++)
            {
				m_tmpImage.SetPosition( xPosFirstLight, yPos );	//x and y -> top left corner
				m_tmpImage.OnRender();

				// Where is the next light?
				xPosFirstLight += m_tmpImage.GetWidth();
			}
		}
	}
}
