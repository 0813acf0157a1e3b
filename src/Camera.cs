/*
 * Projects world points onto a screen of the default resolution with a perspective divide, then
 * adds a shake offset. SetFov fixes the projection distance, SetShakeCam starts a shake that
 * UpdateCameraShake advances each frame, and TransformPoint applies the current offsets and stores
 * the last scale and camera-relative point for GetScale and GetTmpCam to read back.
 */
using Microsoft.Xna.Framework;

namespace GameEngine
{
    internal class Camera : GameObject
    {
        float m_shakeSpeed;
        float m_shakeTime;
        float m_shakeCurrentTime;
        float m_shakeAmplitude;
        float m_fov;
        float m_cameraDistance;
        Vector3 m_tmpCam;
        float m_xOffset;
        float m_yOffset;
        float m_lastPointScale;
        
        public Camera()
        {
            m_cameraDistance = 0;
            m_lastPointScale = 1;
            
            m_xOffset = 0;
            m_yOffset = 0;
            
            m_shakeSpeed = 0;
            m_shakeTime = 0;
            m_shakeCurrentTime = 0;
            m_shakeAmplitude = 0;
            
            SetFov(90.5f);
        }

        public void SetFov(float fov)
        {
            m_fov = fov;
            // Projection distance is 1/tan(fov/2), with degrees turned into radians using 3.1415;
            // a 90 degree fov gives about 1.
            m_cameraDistance = (float)(1.0 / System.Math.Tan((double)(fov / 2.0f * 3.1415f / 180.0f)));
        }

        public float GetFov()
        {
            return m_fov;
        }

        public void ClearCamera()
        {
            m_xOffset = 0;
            m_yOffset = 0;
            // Sets elapsed time to the end, so the next update with a positive dt ends the shake
            // and returns false.
            m_shakeCurrentTime = m_shakeTime;
        }

        public bool UpdateCameraShake(float dt)
        {
            m_shakeCurrentTime += dt;
            if(m_shakeCurrentTime > m_shakeTime)
            {
                m_xOffset = 0;
                m_yOffset = 0;
                m_shakeCurrentTime = m_shakeTime;
                return false;
            }

            // X swings between plus and minus amplitude; Y takes the absolute value at triple
            // frequency, so it only pushes points down the screen.
            m_xOffset = (float)(m_shakeAmplitude * System.Math.Sin((double)(m_shakeCurrentTime * 30 * m_shakeSpeed)));
            m_yOffset = (float)(System.Math.Abs(m_shakeAmplitude * System.Math.Sin((double)(m_shakeCurrentTime * 90 * m_shakeSpeed))));

            return true;
        }

        public Vector3 TransformPoint(Vector3 inPoint, float halfWidth)
        {
            Vector3 outPoint = new Vector3();
            
            m_tmpCam = inPoint - m_position;
            
            // Depth is moved 0.001 away from zero so the divide never hits zero, and either sign
            // gives a positive scale; with distance 1 and Z 9.999, scale is 0.1 and X 2 maps to
            // 1.2 half-widths.
            if(m_tmpCam.Z  < 0.0f)
            {
                m_tmpCam.Z  -= 0.001f;
                m_lastPointScale = m_cameraDistance / -m_tmpCam.Z;
            }
            else
            {
                m_tmpCam.Z += 0.001f;
                m_lastPointScale = m_cameraDistance / m_tmpCam.Z;
            }
            
            outPoint.X = Globals.s_screenHalfDefaultResolutionWidth * (1.0f + m_lastPointScale * m_tmpCam.X) + m_xOffset;
            outPoint.Y = Globals.s_screenHalfDefaultResolutionHeight * (1.0f - m_lastPointScale * m_tmpCam.Y) + m_yOffset;

            // Z carries the projected half-width in screen units rather than depth.
            outPoint.Z = m_lastPointScale * halfWidth * Globals.s_screenHalfDefaultResolutionWidth;
            
            return outPoint;
        }

        public void SetShakeCam(int strength, float time, float speed)
        {
            m_shakeSpeed = speed;
            m_shakeCurrentTime = 0.0f;
            m_shakeAmplitude = strength;
            m_shakeTime = time;
        }

        public float GetClipPlane()
        {
            return m_cameraDistance;
        }

        public Vector3 GetTmpCam()
        {
            return m_tmpCam;
        }

        public float GetScale()
        {
            return m_lastPointScale;
        }
    }
}
