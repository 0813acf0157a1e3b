/*
 * Wraps one named Steam stat whose type, int or float, is fixed by the constructor overload that
 * was used. The stat's current value is read from Steam into a local StatValue that clamps to
 * min/max limits. Each change is applied and clamped locally first, then the result is written
 * back to Steam, and only a successful write notifies the manager through StatsWasChanged. Get
 * returns the cached local value. Calling an int method on a float stat, or the reverse, throws.
 * SetOwner must be called before any stat is constructed, because the constructors already call
 * into the static manager.
 */
using System;
using PlatformAPI.Desktop.Steam;

namespace GameEngine.Engine.achievements.desktop
{
    public class SteamStat : IStat
    {
        /// <summary>
        /// This manager is shared by every SteamStat and supplies the initialization check and the
        /// user-stats pointer.
        /// </summary>
        private static SteamAchievementsManager s_manager;

        /// <summary>
        /// LoadStat handles only SST_INT and SST_FLOAT; any other value reaching it throws
        /// NotSupportedException.
        /// </summary>
        public enum SteamStatType
        {
            SST_UNKNOWN = -1,
            SST_INT = 0,
            SST_FLOAT = 1,
            SST_AVGRATE = 2
        };

        private bool m_isLoadedSuccessfully;

        public static void SetOwner( IAchievementsManager manager )
        {
            s_manager = (SteamAchievementsManager)manager;
        }

        private SteamStatType m_type = SteamStatType.SST_UNKNOWN;
        private string m_name = "";
        /// <summary>
        /// These default bounds, 0 to the type maximum, apply until SetLimits replaces them, and
        /// only the field that matches m_type is used.
        /// </summary>
        private IntStatValue m_intValue = new IntStatValue(0, 0, int.MaxValue);
        private FloatStatValue m_floatValue = new FloatStatValue(0.0f, 0.0f, float.MaxValue);

        /// <summary>
        /// LoadStat must run before SetLimits, because SetLimits installs the bounds only when the
        /// load succeeded; SetMinMax doesn't re-clamp the loaded value, so the new bounds take
        /// effect at the next change.
        /// </summary>
        public SteamStat( string name, int min, int max = int.MaxValue )
        {
            m_name = name;
            m_type = SteamStatType.SST_INT;
            LoadStat();
            // If the load fails here, min and max are not kept, and the default bounds remain even
            // if a later EnsureLoaded succeeds.
            SetLimits( min, max );
        }

        /// <summary>
        /// A whole-number literal such as 0 selects the int constructor instead, so pass 0.0f to
        /// create a float stat.
        /// </summary>
        public SteamStat( string name, float min, float max = float.MaxValue )
        {
            m_name = name;
            m_type = SteamStatType.SST_FLOAT;
            LoadStat();
            SetLimits( min, max );
        }

        /// <summary>
        /// Steam writes the current value straight into the m_value field by ref, and when the
        /// manager isn't fully initialized nothing is read and m_isLoadedSuccessfully keeps its
        /// earlier value.
        /// </summary>
        private void LoadStat()
        {
            if (s_manager.IsFullyInitialized())
            {
                switch( m_type )
                {
                    case SteamStatType.SST_INT:
                        m_isLoadedSuccessfully = SteamAPI.SteamUserStats_GetStatInt.Invoke(s_manager.GetSteamUserStatsPtr(), m_name, ref m_intValue.m_value);
                        break;
                    case SteamStatType.SST_FLOAT:
                        m_isLoadedSuccessfully = SteamAPI.SteamUserStats_GetStatFloat.Invoke(s_manager.GetSteamUserStatsPtr(), m_name, ref m_floatValue.m_value);
                        break;
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// The type check comes first, so a call to the wrong overload throws even when Steam is
        /// unavailable.
        /// </summary>
        private void SetLimits( int min, int max = int.MaxValue )
        {
            if (m_type != SteamStatType.SST_INT)
            {
                throw new Exception( "Incorrect internal type " + m_type );
            }

            if( s_manager.IsFullyInitialized() && m_isLoadedSuccessfully )
            {
                m_intValue.SetMinMax( min, max );
            }
        }

        private void SetLimits( float min, float max = float.MaxValue )
        {
            if (m_type != SteamStatType.SST_FLOAT)
            {
                throw new Exception("Incorrect internal type " + m_type);
            }

            if (s_manager.IsFullyInitialized() && m_isLoadedSuccessfully)
            {
                m_floatValue.SetMinMax(min, max);
            }
        }

        public bool IsLoadedSuccessfully()
        {
            return m_isLoadedSuccessfully;
        }

        /// <summary>
        /// Lets a stat created before Steam was ready load on first use, and once loaded it returns
        /// true without reading Steam again.
        /// </summary>
        private bool EnsureLoaded()
        {
            if (!m_isLoadedSuccessfully)
            {
                LoadStat();
            }
            return m_isLoadedSuccessfully;
        }

        /// <summary>
        /// Example with bounds 0..100 and value 95: Increase(10) gives 105, CheckValue clamps it to
        /// 100, and 100 is written to Steam.
        /// </summary>
        public bool Increase(int value)
        {
            if (m_type != SteamStatType.SST_INT)
            {
                throw new Exception("Incorrect internal type " + m_type);
            }

            if ( s_manager.IsFullyInitialized() && EnsureLoaded() )
            {
                // The cached value changes before the Steam write, so if SetStatInt then fails,
                // false is returned while the cache already holds the new value.
                m_intValue.Add( value );
                if( SteamAPI.SteamUserStats_SetStatInt.Invoke( s_manager.GetSteamUserStatsPtr(), m_name, m_intValue.m_value ) )
                {
                    // Only a successful write restarts the manager's 60 s countdown to storing
                    // stats.
                    s_manager.StatsWasChanged();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the cached value, not a fresh Steam read, and it reports true whenever the
        /// manager is initialized even if the stat never loaded, in which case the value is the
        /// initial 0.
        /// </summary>
        public bool Get( ref int value )
        {
            if (m_type != SteamStatType.SST_INT)
            {
                throw new Exception("Incorrect internal type " + m_type);
            }

            // The value is zeroed first, so callers see 0 when false is returned.
            value = 0;
            if ( s_manager.IsFullyInitialized() )
            {
                value = m_intValue.m_value;
                return true;
            }

            return false;
        }

        public bool Set(int value)
        {
            if (m_type != SteamStatType.SST_INT)
            {
                throw new Exception("Incorrect internal type " + m_type);
            }

            if ( s_manager.IsFullyInitialized() && EnsureLoaded() )
            {
                m_intValue.Set( value );
                if(SteamAPI.SteamUserStats_SetStatInt.Invoke( s_manager.GetSteamUserStatsPtr(), m_name, m_intValue.m_value ) )
                {
                    s_manager.StatsWasChanged();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Example: with value 40, SetIfHigher(30) leaves 40 but still writes 40 to Steam and, on
        /// success, marks stats as changed.
        /// </summary>
        public bool SetIfHigher(int value)
        {
            if (m_type != SteamStatType.SST_INT)
            {
                throw new Exception("Incorrect internal type " + m_type);
            }

            if ( s_manager.IsFullyInitialized() && EnsureLoaded() )
            {
                m_intValue.SetHigher( value );
                if ( SteamAPI.SteamUserStats_SetStatInt.Invoke( s_manager.GetSteamUserStatsPtr(), m_name, m_intValue.m_value ) )
                {
                    s_manager.StatsWasChanged();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Example with bounds 0..100 and value 5: Decrease(10) gives -5, which is clamped to 0.
        /// </summary>
        public bool Decrease(int value)
        {
            if (m_type != SteamStatType.SST_INT)
            {
                throw new Exception("Incorrect internal type " + m_type);
            }

            if ( s_manager.IsFullyInitialized() && EnsureLoaded() )
            {
                m_intValue.Remove( value );
                if ( SteamAPI.SteamUserStats_SetStatInt.Invoke( s_manager.GetSteamUserStatsPtr(), m_name, m_intValue.m_value ) )
                {
                    s_manager.StatsWasChanged();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Float changes are clamped to min/max, as on the int path.
        /// </summary>
        public bool Increase(float value)
        {
            if (m_type != SteamStatType.SST_FLOAT)
            {
                throw new Exception("Incorrect internal type " + m_type);
            }

            if (s_manager.IsFullyInitialized() && EnsureLoaded())
            {
                m_floatValue.Add( value );

                if (SteamAPI.SteamUserStats_SetStatFloat.Invoke(s_manager.GetSteamUserStatsPtr(), m_name, m_floatValue.m_value))
                {
                    s_manager.StatsWasChanged();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// As with the int Get, this returns the cached value and reports true whenever the manager
        /// is initialized.
        /// </summary>
        public bool Get(ref float value)
        {
            if (m_type != SteamStatType.SST_FLOAT)
            {
                throw new Exception("Incorrect internal type " + m_type);
            }

            value = 0.0f;
            if (s_manager.IsFullyInitialized())
            {
                value = m_floatValue.m_value;
                return true;
            }

            return false;
        }

        public bool Set(float value)
        {
            if (m_type != SteamStatType.SST_FLOAT)
            {
                throw new Exception("Incorrect internal type " + m_type);
            }

            if (s_manager.IsFullyInitialized() && EnsureLoaded())
            {
                m_floatValue.Set( value );
                if ( SteamAPI.SteamUserStats_SetStatFloat.Invoke(s_manager.GetSteamUserStatsPtr(), m_name, m_floatValue.m_value))
                {
                    s_manager.StatsWasChanged();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A value that isn't higher leaves the cache as it is, but the current value is still
        /// written to Steam.
        /// </summary>
        public bool SetIfHigher(float value)
        {
            if (m_type != SteamStatType.SST_FLOAT)
            {
                throw new Exception("Incorrect internal type " + m_type);
            }

            if (s_manager.IsFullyInitialized() && EnsureLoaded())
            {
                m_floatValue.SetHigher( value );

                if (SteamAPI.SteamUserStats_SetStatFloat.Invoke(s_manager.GetSteamUserStatsPtr(), m_name, m_floatValue.m_value))
                {
                    s_manager.StatsWasChanged();
                    return true;
                }
            }
            return false;
        }

        public bool Decrease(float value)
        {
            if (m_type != SteamStatType.SST_FLOAT)
            {
                throw new Exception("Incorrect internal type " + m_type);
            }

            if (s_manager.IsFullyInitialized() && EnsureLoaded())
            {
                m_floatValue.Remove( value );
                if (SteamAPI.SteamUserStats_SetStatFloat.Invoke(s_manager.GetSteamUserStatsPtr(), m_name, m_floatValue.m_value))
                {
                    s_manager.StatsWasChanged();
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Holds the cached value and its bounds, and each concrete change clamps through
        /// CheckValue.
        /// </summary>
        private abstract class StatValue<T>
        {
            public abstract void SetMinMax( T min, T max );
            protected abstract void CheckValue();

            public abstract void Add( T i );
            public abstract void Remove( T i );

            public abstract void Set( T i );
            public abstract void SetHigher( T i );
            public abstract void SetLower( T i );

            /// <summary>
            /// This is a public field and not a property because LoadStat passes it by ref, and C#
            /// can't pass a property by ref.
            /// </summary>
            public T m_value;
            protected T m_min;
            protected T m_max;

            public StatValue( T value, T min, T max )
            {
                m_value = value;
                m_min = min;
                m_max = max;
            }
        }
   
        private class IntStatValue : StatValue<int>
        {
            public IntStatValue( int value, int min, int max ) : base( value, min, max ) { }
            public override void SetMinMax( int min, int max )
            {
                m_min = min; m_max = max;
            }

            /// <summary>
            /// Clamps into [m_min, m_max], and because the max test runs last, a min above max
            /// leaves m_max; for example, min 10, max 5 and value 3 ends as 5.
            /// </summary>
            protected override void CheckValue()
            {
                if( m_value < m_min )
                {
                    m_value = m_min;
                }

                if( m_value > m_max )
                {
                    m_value = m_max;
                }
            }

            public override void Add( int i)
            {
                // In an unchecked context, int.MaxValue plus 1 wraps to int.MinValue before
                // CheckValue sees it, which then clamps it up to m_min.
                m_value += i;
                CheckValue();
            }

            public override void Remove( int i )
            {
                m_value -= i;
                CheckValue();
            }

            public override void Set( int i )
            {
                m_value = i;
                CheckValue();
            }

            /// <summary>
            /// Only a strictly larger value is taken; an equal or smaller one leaves m_value
            /// unchanged and skips CheckValue.
            /// </summary>
            public override void SetHigher( int i )
            {
                if (i > m_value)
                {
                    m_value = i;
                    CheckValue();
                }
            }

            public override void SetLower( int i )
            {
                if (i < m_value)
                {
                    m_value = i;
                    CheckValue();
                }
            }
        }

        private class FloatStatValue : StatValue<float>
        {
            public FloatStatValue( float value, float min, float max ) : base( value, min, max ) { }
            public override void SetMinMax( float min, float max )
            {
                m_min = min; m_max = max;
            }

            /// <summary>
            /// A NaN fails both comparisons, so it passes through unclamped.
            /// </summary>
            protected override void CheckValue()
            {
                if (m_value < m_min)
                {
                    m_value = m_min;
                }

                if (m_value > m_max)
                {
                    m_value = m_max;
                }
            }

            /// <summary>
            /// Adding to a value near float.MaxValue can give positive infinity, which CheckValue
            /// clamps back to m_max.
            /// </summary>
            public override void Add( float i )
            {
                m_value += i;
                CheckValue();
            }

            public override void Remove( float i )
            {
                m_value -= i;
                CheckValue();
            }

            public override void Set( float i )
            {
                m_value = i;
                CheckValue();
            }

            public override void SetHigher( float i )
            {
                if (i > m_value)
                {
                    m_value = i;
                    CheckValue();
                }
            }

            public override void SetLower( float i )
            {
                if (i < m_value)
                {
                    m_value = i;
                    CheckValue();
                }
            }
        }
    }

}
