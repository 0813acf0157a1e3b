/*
 * Stores one user-built track: a name, a color, a string code in which each character position
 * encodes one track parameter, and a fixed-size table of best lap times. Getter and setter pairs
 * read and write single code positions through SaveGame's char-to-int tables, scaling some values
 * by 10 or 500. Static helpers check codes of the Switch length and convert codes of the 3DS
 * length, in which three parameters take two digit positions each. AddBestTime inserts a time,
 * sorts the table, and returns where the new entry landed. The Update overloads merge an incoming
 * track into this one, keeping the best times unless the code changed.
 */
using System;

namespace GameEngine.Racer
{
	[Serializable]
	public class TrackStruct
	{
		public TrackStruct()
		{
			ClearData(-1);
		}

		public TrackStruct(int color)
		{
			ClearData(color);
		}

		/// <summary>
		/// Deep-copies the track, using a fresh array and new BestTimeRecord objects. Passing -1,
		/// the default, keeps this track's color, so a clone can never be given color -1
		/// explicitly.
		/// </summary>
		public TrackStruct Clone(int color = -1)
		{
			if (color == -1) { color = m_color; }
			TrackStruct clone = new TrackStruct(color);
			clone.m_bestTime = m_bestTime;
			clone.m_bestTimes = new BestTimeRecord[SaveGame.TIME_RECORDS_PER_DISK_NUM];
			for (int i = 0; i < m_bestTimes.Length; ++i) {
				clone.m_bestTimes[i] = new BestTimeRecord(m_bestTimes[i]);
			}
			clone.m_code = new string(m_code.ToCharArray());
			clone.m_name = new string(m_name.ToCharArray());
			clone.m_createdByCode = m_createdByCode;
			return clone;
		}

		public void Validate()
		{
			for (int i = 0; i < m_bestTimes.Length; i++) {
				m_bestTimes[i].Validate();
			}
		}

		/// <summary>
		/// Starts the slot over: ClearData wipes the best times and the old color, then the new
		/// name and code are stored, and the track is marked as created by code.
		/// </summary>
		public void Update(string name, int color, string code)
		{
			ClearData(color);

			m_code = new string(code.ToCharArray());
			m_name = new string(name.ToCharArray());
			m_createdByCode = true;
		}

		/// <summary>
		/// Replaces only the code. The best times recorded for the old code are kept.
		/// </summary>
		public void Update(string code)
		{
			m_code = new string(code.ToCharArray());
		}

		/// <summary>
		/// Merges input into this slot. An empty slot takes everything from input, including copies
		/// of its best times and its color. An existing slot only picks up a changed name. A
		/// changed code resets its best times, since they belonged to a different layout. Neither
		/// branch changes m_createdByCode. The empty-slot branch reads TIME_RECORDS_PER_DISK_NUM
		/// entries from input.m_bestTimes, so input must have at least that many.
		/// </summary>
		public void Update(TrackStruct input)
		{
			if (m_code.Length == 0 || m_bestTimes == null || m_bestTimes.Length == 0 || (m_bestTimes.Length != 0 && m_bestTimes[0] == null)) {
				m_bestTime = input.m_bestTime;
				m_bestTimes = new BestTimeRecord[SaveGame.TIME_RECORDS_PER_DISK_NUM];
				for (int i = 0; i < m_bestTimes.Length; ++i) {
					m_bestTimes[i] = new BestTimeRecord(input.m_bestTimes[i]);
				}
				m_code = new string(input.m_code.ToCharArray());
				m_name = new string(input.m_name.ToCharArray());
				m_color = input.m_color;
			} else {
				if (m_name.CompareTo(input.m_name) != 0) {
					m_name = new string(input.m_name.ToCharArray());
				}
				if (m_code.CompareTo(input.m_code) != 0) {
					m_bestTimes = new BestTimeRecord[SaveGame.TIME_RECORDS_PER_DISK_NUM];
					for (int i = 0; i < m_bestTimes.Length; ++i) {
						m_bestTimes[i] = new BestTimeRecord();
					}
					m_code = new string(input.m_code.ToCharArray());
				}
			}
		}

		/// <summary>
		/// Resets the track to no code, no name, the given color, and a full table of fresh
		/// BestTimeRecord entries. It also sets the obsolete single best time to -1.
		/// </summary>
		public void ClearData(int color)
		{
			m_bestTime = -1.0f;
			m_bestTimes = new BestTimeRecord[SaveGame.TIME_RECORDS_PER_DISK_NUM];
			for (int i = 0; i < m_bestTimes.Length; ++i) {
				m_bestTimes[i] = new BestTimeRecord();
			}
			m_code = "";
			m_name = "";
			m_color = color;
			m_createdByCode = false;
		}

		/// <summary>
		/// Two tracks count as the same when both name and code match, compared with
		/// string.CompareTo, which uses the current culture. Color and times are ignored.
		/// </summary>
		public bool IsSame(TrackStruct savedTrack)
		{
			if (m_name.CompareTo(savedTrack.m_name) == 0 && m_code.CompareTo(savedTrack.m_code) == 0) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks only the length. It does not check the characters or their ranges, which
		/// IsCodeCorrect does.
		/// </summary>
		public static bool IsCodeForSwitch(string code)
		{
			return (code.Length == SaveGame.DEFAULT_SAVED_TRACK_LENGTH_FOR_SWITCH);
		}

		/// <summary>
		/// Converts a code of the 3DS length into the Switch layout. It returns UnknownLetter for
		/// any character missing from TRACK_CHAR_TO_INT and ValueOutsideOfTheRange for any field
		/// out of bounds. The ref string is changed only when the result is Ok.
		/// </summary>
		public static TrackStructCodeError ConvertCodeToSwtich(ref string code)
		{
			if (code.Length == SaveGame.DEFAULT_SAVED_TRACK_LENGTH_FOR_3DS) {
				int[] ints3DS = new int[SaveGame.DEFAULT_SAVED_TRACK_LENGTH_FOR_3DS];
				int[] intsSwitch = new int[SaveGame.DEFAULT_SAVED_TRACK_LENGTH_FOR_SWITCH];
				int skipFor3DsValuesWith2Numerals = 0;
				// The curves amount, hills amount and lanes randomness each use a tens position
				// and a units position in the 3DS code. The units position must come right after
				// its tens position. The tens position is skipped, and
				// skipFor3DsValuesWith2Numerals shifts every later field left by one per merged
				// pair. For example, tens 2 and units 5 give 25, written at the index the tens
				// digit would have taken.
				for (int i = 0; i < SaveGame.DEFAULT_SAVED_TRACK_LENGTH_FOR_3DS; ++i) {
					if (!GetValueFromCode(code, i, out ints3DS[i])) {
						return TrackStructCodeError.UnknownLetter;
					}
					switch ((SaveGame.TrackStructFieldTypesFor3DS)i) {
					case SaveGame.TrackStructFieldTypesFor3DS.CurvesAmountTens:
					case SaveGame.TrackStructFieldTypesFor3DS.HillsAmountTens:
					case SaveGame.TrackStructFieldTypesFor3DS.LanesRandomnessTens:
						++skipFor3DsValuesWith2Numerals;
						continue;
					case SaveGame.TrackStructFieldTypesFor3DS.CurvesAmountUnits:
					case SaveGame.TrackStructFieldTypesFor3DS.HillsAmountUnits:
					case SaveGame.TrackStructFieldTypesFor3DS.LanesRandomnessUnits:
						intsSwitch[i - skipFor3DsValuesWith2Numerals] = ints3DS[i - 1] * 10 + ints3DS[i];
						continue;
					default:
						intsSwitch[i - skipFor3DsValuesWith2Numerals] = ints3DS[i];
						continue;
					}
				}

				// stub code from swtich
				string codeSwitch = SaveGame.DEFAULT_SAVED_TRACK;
				// Each merged value is checked against its Switch field's min and max. Only then
				// is it written as a character over the default track code.
				for (int i = 0; i < SaveGame.DEFAULT_SAVED_TRACK_LENGTH_FOR_SWITCH; ++i) {
					SaveGame.TrackStructFieldTypesForSwitch fieldType = (SaveGame.TrackStructFieldTypesForSwitch)i;
					SaveGame.TrackStructFieldMinMaxValue minMaxValue = SaveGame.SWITCH_TRACK_STRUCT_FIELD_MIN_MAX_VALUES[fieldType];
					if (minMaxValue.Min > intsSwitch[i] || intsSwitch[i] > minMaxValue.Max) {
						return TrackStructCodeError.ValueOutsideOfTheRange;
					}
					SetValueFromCode(ref codeSwitch, i, intsSwitch[i]);
				}

				// A Switch code is also rejected when its minimum lane count is above its maximum.
				if (intsSwitch[(int)SaveGame.TrackStructFieldTypesForSwitch.LanesMin] > intsSwitch[(int)SaveGame.TrackStructFieldTypesForSwitch.LanesMax]) {
					return TrackStructCodeError.ValueOutsideOfTheRange;
				}
				code = codeSwitch;
				return TrackStructCodeError.Ok;
			}
			return TrackStructCodeError.IncorrectLength;
		}

		/// <summary>
		/// Decodes every position of a Switch-length code and applies the same per-field range
		/// check and lane min/max check as the conversion, without changing the code.
		/// </summary>
		public static TrackStructCodeError IsCodeCorrect(string code)
		{
			if (code.Length == SaveGame.DEFAULT_SAVED_TRACK_LENGTH_FOR_SWITCH) {
				int[] ints = new int[SaveGame.DEFAULT_SAVED_TRACK_LENGTH_FOR_SWITCH];
				for (int i = 0; i < SaveGame.DEFAULT_SAVED_TRACK_LENGTH_FOR_SWITCH; ++i) {
					if (!GetValueFromCode(code, i, out ints[i])) {
						return TrackStructCodeError.UnknownLetter;
					}
					SaveGame.TrackStructFieldTypesForSwitch fieldType = (SaveGame.TrackStructFieldTypesForSwitch)i;
					SaveGame.TrackStructFieldMinMaxValue minMaxValue = SaveGame.SWITCH_TRACK_STRUCT_FIELD_MIN_MAX_VALUES[fieldType];
					if (minMaxValue.Min > ints[i] || ints[i] > minMaxValue.Max) {
						return TrackStructCodeError.ValueOutsideOfTheRange;
					}
				}
				if (ints[(int)SaveGame.TrackStructFieldTypesForSwitch.LanesMin] > ints[(int)SaveGame.TrackStructFieldTypesForSwitch.LanesMax]) {
					return TrackStructCodeError.ValueOutsideOfTheRange;
				}
				return TrackStructCodeError.Ok;
			}
			return TrackStructCodeError.IncorrectLength;
		}

		/// <summary>
		/// Only version 7 is handled. It moves the single legacy best time into slot 0 as an
		/// inactive record with a fixed placeholder timestamp. Every other version leaves the track
		/// unchanged.
		/// </summary>
		public void ConvertTrackStruct(int version)
		{
			if (version == 7) {
				m_bestTimes[0] = new BestTimeRecord(m_bestTime);
				m_bestTimes[0].m_active = false;
				m_bestTimes[0].m_year = 1970;
				m_bestTimes[0].m_month = 1;
				m_bestTimes[0].m_day = 1;
				m_bestTimes[0].m_hour = 0;
				m_bestTimes[0].m_minutes = 0;
				m_bestTimes[0].Validate();
			}
		}

		public int GetColor()
		{
			return m_color;
		}

		public string GetSavedTrackCode()
		{
			return m_code;
		}

		public void CreateBasicTrackCode()
		{
			m_code = new string(SaveGame.DEFAULT_SAVED_TRACK.ToCharArray());
		}

		/// <summary>
		/// Reports false, rather than throwing, for a character with no mapping. Callers must
		/// already have checked that the index is within the code.
		/// </summary>
		private static bool GetValueFromCode(string code, int fieldType, out int value)
		{
			char valueBase = code[fieldType];
			if (SaveGame.TRACK_CHAR_TO_INT.TryGetValue(valueBase, out value)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Rebuilds the string with one character replaced. It returns false and leaves the code
		/// unchanged if the value has no character.
		/// </summary>
		private static bool SetValueFromCode(ref string trackCode, int fieldType, int value)
		{
			char valueChar;
			if (SaveGame.TRACK_INT_TO_CHAR.TryGetValue(value, out valueChar)) {
				char[] characters = trackCode.ToCharArray();
				characters[fieldType] = valueChar;
				trackCode = new string(characters);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Unlike the static helpers, this throws when the character at that position has no
		/// mapping.
		/// </summary>
		private int GetValueFromCode(SaveGame.TrackStructFieldTypesForSwitch fieldType)
		{
			char valueBase = m_code[(int)fieldType];
			int value;
			if (SaveGame.TRACK_CHAR_TO_INT.TryGetValue(valueBase, out value)) {
				return value;
			}
			throw new Exception(string.Format("There is no value for {0} in SaveGame.TRACK_CHAR_TO_INT", m_code[(int)fieldType]));
		}

		private void SetValueToCode(SaveGame.TrackStructFieldTypesForSwitch fieldType, int value)
		{
			char valueChar;
			if (SaveGame.TRACK_INT_TO_CHAR.TryGetValue(value, out valueChar)) {
				char[] characters = GetSavedTrackCode().ToCharArray();
				characters[(int)fieldType] = valueChar;
				m_code = new string(characters);
				return;
			}
			throw new Exception(string.Format("There is no char for {0} in SaveGame.TRACK_INT_TO_CHAR", value));
		}

		public string GetName()
		{
			return m_name;
		}

		public void SetName(string name)
		{
			m_name = new string(name.ToCharArray());
		}

		public BestTimeRecord GetBestTime()
		{
			return GetTime(0);
		}

		public BestTimeRecord GetTime(int position)
		{
			return m_bestTimes[position];
		}

		/// <summary>
		/// Records a lap time and returns the table index where it ended up, or -1 if it did not
		/// get into the table. It takes the first inactive slot. When none is free, it replaces the
		/// last entry only when the new time is strictly lower.
		/// </summary>
		public int AddBestTime(float bestTime)
		{
			int i = 0;
			for (; i < m_bestTimes.Length; ++i) {
				if (!m_bestTimes[i].m_active) {
					break;
				}
			}

			bool needsToBeSorted = false;
			if (i == m_bestTimes.Length) {
				if (m_bestTimes[(m_bestTimes.Length - 1)].m_bestTime > bestTime) {
					m_bestTimes[(m_bestTimes.Length - 1)] = new BestTimeRecord(bestTime);
					m_bestTimes[(m_bestTimes.Length - 1)].m_recentlyAdded = true;
					needsToBeSorted = true;
				}
			} else {
				m_bestTimes[i] = new BestTimeRecord(bestTime);
				m_bestTimes[i].m_recentlyAdded = true;
				needsToBeSorted = true;
			}

			// Array.Sort is not stable, so the new record is found afterwards by its
			// m_recentlyAdded flag rather than by its position before sorting.
			if (needsToBeSorted) {
				Array.Sort(m_bestTimes, delegate (BestTimeRecord left, BestTimeRecord right) {
					int compareResult = left.m_bestTime.CompareTo(right.m_bestTime);
					// When two positive times are equal, the record with the later date sorts
					// first. Each field is compared in turn from year down to minutes.
					if (compareResult == 0 && left.m_bestTime > 0.0f) {
						if (left.m_year == right.m_year) {
							if (left.m_month == right.m_month) {
								if (left.m_day == right.m_day) {
									if (left.m_hour == right.m_hour) {
										if (left.m_minutes == right.m_minutes) {
											return 0;
										} else if (left.m_minutes <= right.m_minutes) {
											return 1;
										} else {
											return -1;
										}
									} else if (left.m_hour <= right.m_hour) {
										return 1;
									} else {
										return -1;
									}
								} else if (left.m_day <= right.m_day) {
									return 1;
								} else {
									return -1;
								}
							} else if (left.m_month <= right.m_month) {
								return 1;
							} else {
								return -1;
							}
						} else if (left.m_year <= right.m_year) {
							return 1;
						} else {
							return -1;
						}
					}

					// Negative times mark unset entries; two of them compare as equal.
					if (left.m_bestTime < 0.0f && right.m_bestTime < 0.0f) {
						return 0;
					}
					// A positive time against a negative one flips the normal ascending order, so
					// set times come before unset ones. For example, {-1, 42.0, 37.5} sorts to
					// {37.5, 42.0, -1}.
					if ((left.m_bestTime > 0.0f && right.m_bestTime < 0.0f) ||
						(left.m_bestTime < 0.0f && right.m_bestTime > 0.0f)) {
						return -compareResult;
					}
					return compareResult;
				});
			}

			// Clears the flag so that the next AddBestTime finds only its own record.
			for (i = 0; i < m_bestTimes.Length; ++i) {
				if (m_bestTimes[i].m_recentlyAdded) {
					m_bestTimes[i].m_recentlyAdded = false;
					return i;
				}
			}
			return -1;
		}

		public int GetTheme()
		{
			return GetValueFromCode(SaveGame.TrackStructFieldTypesForSwitch.Theme);
		}
		public void SetTheme(int value)
		{
			SetValueToCode(SaveGame.TrackStructFieldTypesForSwitch.Theme, value);
		}

		/// <summary>
		/// The curves amount is stored in tens and truncated on set. SetCurvesAmount(47) stores 4,
		/// and GetCurvesAmount then returns 40. Lanes randomness and hills amount work the same
		/// way.
		/// </summary>
		public int GetCurvesAmount()
		{
			return GetValueFromCode(SaveGame.TrackStructFieldTypesForSwitch.CurvesAmount) * 10;
		}
		public void SetCurvesAmount(int value)
		{
			SetValueToCode(SaveGame.TrackStructFieldTypesForSwitch.CurvesAmount, value / 10);
		}

		public int GetCurvesSharpness()
		{
			return GetValueFromCode(SaveGame.TrackStructFieldTypesForSwitch.CurvesSharpness);
		}
		public void SetCurvesSharpness(int value)
		{
			SetValueToCode(SaveGame.TrackStructFieldTypesForSwitch.CurvesSharpness, value);
		}

		public int GetLanesMax()
		{
			return GetValueFromCode(SaveGame.TrackStructFieldTypesForSwitch.LanesMax);
		}
		public void SetLanesMax(int value)
		{
			SetValueToCode(SaveGame.TrackStructFieldTypesForSwitch.LanesMax, value);
		}

		public int GetLanesMin()
		{
			return GetValueFromCode(SaveGame.TrackStructFieldTypesForSwitch.LanesMin);
		}
		public void SetLanesMin(int value)
		{
			SetValueToCode(SaveGame.TrackStructFieldTypesForSwitch.LanesMin, value);
		}

		public int GetLanesRandomness()
		{
			return GetValueFromCode(SaveGame.TrackStructFieldTypesForSwitch.LanesRandomness) * 10;
		}
		public void SetLanesRandomness(int value)
		{
			SetValueToCode(SaveGame.TrackStructFieldTypesForSwitch.LanesRandomness, value / 10);
		}

		public int GetHillsAmount()
		{
			return GetValueFromCode(SaveGame.TrackStructFieldTypesForSwitch.HillsAmount) * 10;
		}
		public void SetHillsAmount(int value)
		{
			SetValueToCode(SaveGame.TrackStructFieldTypesForSwitch.HillsAmount, value / 10);
		}

		/// <summary>
		/// The length is stored in steps of 500. SetLength(1750) stores 3, and GetLength returns
		/// 1500.
		/// </summary>
		public int GetLength()
		{
			return GetValueFromCode(SaveGame.TrackStructFieldTypesForSwitch.Length) * 500;
		}
		public void SetLength(int value)
		{
			SetValueToCode(SaveGame.TrackStructFieldTypesForSwitch.Length, value / 500);
		}

		public int GetHillsWaves()
		{
			return GetValueFromCode(SaveGame.TrackStructFieldTypesForSwitch.HillsWaves);
		}
		public void SetHillsWaves(int value)
		{
			SetValueToCode(SaveGame.TrackStructFieldTypesForSwitch.HillsWaves, value);
		}

		public int GetTrafficAmount()
		{
			return GetValueFromCode(SaveGame.TrackStructFieldTypesForSwitch.TrafficAmount);
		}
		public void SetTrafficAmount(int value)
		{
			SetValueToCode(SaveGame.TrackStructFieldTypesForSwitch.TrafficAmount, value);
		}

		public int GetStraightsAmount()
		{
			return GetValueFromCode(SaveGame.TrackStructFieldTypesForSwitch.StraightsAmount);
		}
		public void SetStraightsAmount(int value)
		{
			SetValueToCode(SaveGame.TrackStructFieldTypesForSwitch.StraightsAmount, value);
		}

		public int GetCurvesExtent()
		{
			return GetValueFromCode(SaveGame.TrackStructFieldTypesForSwitch.CurvesExtent);
		}
		public void SetCurvesExtent(int value)
		{
			SetValueToCode(SaveGame.TrackStructFieldTypesForSwitch.CurvesExtent, value);
		}

		public int GetHillsSteepness()
		{
			return GetValueFromCode(SaveGame.TrackStructFieldTypesForSwitch.HillsSteepness);
		}
		public void SetHillsSteepness(int value)
		{
			SetValueToCode(SaveGame.TrackStructFieldTypesForSwitch.HillsSteepness, value);
		}

		public int GetPoliceState()
		{
			return GetValueFromCode(SaveGame.TrackStructFieldTypesForSwitch.PoliceState);
		}
		public void SetPoliceState(int value)
		{
			SetValueToCode(SaveGame.TrackStructFieldTypesForSwitch.PoliceState, value);
		}

		public string m_code;
		public string m_name;
		public int m_color;
		/// <summary>
		/// This field is read only by ConvertTrackStruct, Clone and Update; new times go into
		/// m_bestTimes.
		/// </summary>
		public float m_bestTime = -1.0f;//obsolete
		/// <summary>
		/// Set only by Update(name, color, code). Every other path either clears it or copies it.
		/// </summary>
		public bool m_createdByCode = false;
		public BestTimeRecord[] m_bestTimes = new BestTimeRecord[SaveGame.TIME_RECORDS_PER_DISK_NUM];
	}
}
