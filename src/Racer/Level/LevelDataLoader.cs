/*
 * Reads the race table from ContentWin/races.lvl into m_levelData when the object is constructed;
 * if the file is missing, the list stays empty. The whole file is read into memory and then parsed
 * in sequence with a single running offset: a UInt16 record count, followed by that many records
 * with a fixed field order. Strings are a UInt16 length followed by that many ASCII bytes, and
 * numbers are 4-byte floats read by BitConverter in the machine's byte order. Each record becomes
 * one LevelData through its full constructor, so list order follows file order.
 */
using GameEngine.Racer.Constants;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
namespace GameEngine.Racer.Level
{
	internal class LevelDataLoader
	{
		public List<LevelData> m_levelData = new List<LevelData>();
		public LevelDataLoader()
		{
			string path = "ContentWin/races.lvl";
			if (File.Exists(path))
			{
				using (FileStream fileStream = File.OpenRead(path))
				{
					byte[] data = new byte[fileStream.Length];
					int remaining = (int)fileStream.Length;
					int readOffset = 0;
					int offset = 0;
					// Stream.Read may return fewer bytes than asked for, so reading repeats until
					// the buffer is full; a return of 0 ends the loop early and leaves the rest of
					// the buffer zeroed.
					while (remaining > 0)
					{
						int bytesRead = fileStream.Read(data, readOffset, remaining);
						if (bytesRead == 0)
						{
							break;
						}
						readOffset += bytesRead;
						remaining -= bytesRead;
					}
					ushort raceCount = BitConverter.ToUInt16(data, offset);
					offset += 2;
					// Every field must be read in exactly this order, because each offset depends
					// on the lengths of all earlier fields; reading past the end of the buffer
					// makes BitConverter or GetString throw.
					for (int j = 0; j < (int)raceCount; j++)
					{
						ushort length = BitConverter.ToUInt16(data, offset);
						offset += 2;
						Encoding.ASCII.GetString(data, offset, (int)length);
						offset += (int)length;
						float points = BitConverter.ToSingle(data, offset);
						offset += 4;
						length = BitConverter.ToUInt16(data, offset);
						offset += 2;
						string themeName = Encoding.ASCII.GetString(data, offset, (int)length);
						offset += (int)length;
						// An unrecognized theme name keeps the ESS_NIGHT_CITY default.
						GamePlayState.EnumSegmentScheme roadThemeId = GamePlayState.EnumSegmentScheme.ESS_NIGHT_CITY;
						if (themeName.CompareTo("night_city") == 0)
						{
							roadThemeId = GamePlayState.EnumSegmentScheme.ESS_NIGHT_CITY;
						}
						else if (themeName.CompareTo("seaside") == 0)
						{
							roadThemeId = GamePlayState.EnumSegmentScheme.ESS_SEASIDE;
						}
						else if (themeName.CompareTo("desert") == 0)
						{
							roadThemeId = GamePlayState.EnumSegmentScheme.ESS_DESERT;
						}
						else if (themeName.CompareTo("meadow") == 0)
						{
							roadThemeId = GamePlayState.EnumSegmentScheme.ESS_MEADOW;
						}
						else if (themeName.CompareTo("mountains") == 0)
						{
							roadThemeId = GamePlayState.EnumSegmentScheme.ESS_MOUNTAINS;
						}
						else if (themeName.CompareTo("forest") == 0)
						{
							roadThemeId = GamePlayState.EnumSegmentScheme.ESS_FOREST;
						}
						else if (themeName.CompareTo("ancient") == 0)
						{
							roadThemeId = GamePlayState.EnumSegmentScheme.ESS_ANCIENT;
						}
						else if (themeName.CompareTo("resort") == 0)
						{
							roadThemeId = GamePlayState.EnumSegmentScheme.ESS_RESORT;
						}
						else if (themeName.CompareTo("final") == 0)
						{
							roadThemeId = GamePlayState.EnumSegmentScheme.ESS_FINAL_RACE;
						}
						float segments = BitConverter.ToSingle(data, offset);
						offset += 4;
						length = BitConverter.ToUInt16(data, offset);
						offset += 2;
						// The difficulty string is turned into a label name by prefixing TEXT_ and
						// is looked up only between TEXT_CURVES_EXTENT and TEXT_END. If it is not
						// found, a name containing ??? maps to TEXT_ASK_ASK_ASK and anything else
						// to TEXT_VERY_EASY.
						string difficultyKey = "TEXT_";
						difficultyKey += Encoding.ASCII.GetString(data, offset, (int)length);
						offset += (int)length;
						TextLabels difficulty = TextLabels.TEXT_VERY_EASY;
						int indexByString = Globals.s_textDict.GetIndexByString(difficultyKey, TextLabels.TEXT_CURVES_EXTENT, TextLabels.TEXT_END);
						if (indexByString >= 0)
						{
							difficulty = (TextLabels)indexByString;
						}
						else if (difficultyKey.Contains("???"))
						{
							difficulty = TextLabels.TEXT_ASK_ASK_ASK;
						}
						float curvesProb = BitConverter.ToSingle(data, offset);
						offset += 4;
						// Probabilities are stored as fractions and converted to percent here,
						// then truncated when cast to int for LevelData: 0.257 becomes 25.7 and
						// then 25.
						curvesProb *= 100f;
						float curveStrength = BitConverter.ToSingle(data, offset);
						offset += 4;
						float curveLength = BitConverter.ToSingle(data, offset);
						offset += 4;
						float straightLength = BitConverter.ToSingle(data, offset);
						offset += 4;
						float hillsMaxStrength = BitConverter.ToSingle(data, offset);
						offset += 4;
						float waveProb = BitConverter.ToSingle(data, offset);
						offset += 4;
						waveProb *= 100f;
						float straight3Prob = BitConverter.ToSingle(data, offset);
						offset += 4;
						straight3Prob *= 100f;
						float straight4Prob = BitConverter.ToSingle(data, offset);
						offset += 4;
						straight4Prob *= 100f;
						float straight5Prob = BitConverter.ToSingle(data, offset);
						offset += 4;
						straight5Prob *= 100f;
						float straight5SplitProb = BitConverter.ToSingle(data, offset);
						offset += 4;
						straight5SplitProb *= 100f;
						float straight7Prob = BitConverter.ToSingle(data, offset);
						offset += 4;
						straight7Prob *= 100f;
						float straight7SplitProb = BitConverter.ToSingle(data, offset);
						offset += 4;
						straight7SplitProb *= 100f;
						float enemySpeed = BitConverter.ToSingle(data, offset);
						offset += 4;
						float enemyRacingSpeed = BitConverter.ToSingle(data, offset);
						offset += 4;
						float enemyParam0 = BitConverter.ToSingle(data, offset);
						offset += 4;
						float enemyParam1 = BitConverter.ToSingle(data, offset);
						offset += 4;
						float enemyParam2 = BitConverter.ToSingle(data, offset);
						offset += 4;
						float enemyMinSpeed = BitConverter.ToSingle(data, offset);
						offset += 4;
						float enemyMaxSpeed = BitConverter.ToSingle(data, offset);
						offset += 4;
						float trafficSpeed = BitConverter.ToSingle(data, offset);
						offset += 4;
						float trafficDens = BitConverter.ToSingle(data, offset);
						offset += 4;
						length = BitConverter.ToUInt16(data, offset);
						offset += 2;
						string trafficDifficulty = Encoding.ASCII.GetString(data, offset, (int)length);
						offset += (int)length;
						float policeDens = BitConverter.ToSingle(data, offset);
						offset += 4;
						// Reward and fee are stored as floats and truncated toward zero by the
						// cast.
						int reward = (int)BitConverter.ToSingle(data, offset);
						offset += 4;
						int fee = (int)BitConverter.ToSingle(data, offset);
						offset += 4;
						// Opponent names are separated by single spaces, and each is looked up
						// between TEXT_ALEX_REF and TEXT_OP_NAME_38. A found index is lowered by
						// 20, while a result of -1 is kept, as is -1 in every slot that has no
						// name.
						ushort npcLength = BitConverter.ToUInt16(data, offset);
						offset += 2;
						string npcNames = Encoding.ASCII.GetString(data, offset, (int)npcLength);
						offset += (int)npcLength;
						int[] npc = new int[4];
						npc[0] = -1;
						npc[1] = -1;
						npc[2] = -1;
						npc[3] = -1;
						string[] npcParts = npcNames.Split(new char[]
						{
							' '
						});
						for (int k = 0; k < npcParts.Length; k++)
						{
							npc[k] = Globals.s_textDict.GetIndex(npcParts[k], TextLabels.TEXT_ALEX_REF, TextLabels.TEXT_OP_NAME_38);
							if (npc[k] != -1)
							{
								npc[k] -= 20;
							}
						}
						// hillsMaxStrength also fills the waveStrength parameter, and the hills
						// amount is a fixed 50.
						this.m_levelData.Add(new LevelData(roadThemeId, (int)points, (int)segments, difficulty, (int)curvesProb, (int)curveStrength, (int)curveLength, (int)straightLength, (int)hillsMaxStrength, (int)waveProb, (int)straight3Prob, (int)straight4Prob, (int)straight5Prob, (int)straight5SplitProb, (int)straight7Prob, (int)straight7SplitProb, enemySpeed, enemyRacingSpeed, trafficDifficulty, (int)enemyParam0, (int)enemyParam1, (int)enemyParam2, enemyMinSpeed, enemyMaxSpeed, trafficSpeed, (int)trafficDens, (int)policeDens, npc[0], npc[1], npc[2], npc[3], fee, reward, (int)hillsMaxStrength, 50f));
					}
				}
			}
		}
	}
}
