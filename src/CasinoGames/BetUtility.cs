/*
 * Connects the betting tables in the scene to the game server's numeric bet type codes, in both
 * directions. The Initialize methods walk a table's child transforms and wrap each bet spot in a
 * BetData tagged with a position and a type code. For the non-roulette tables they also wire each
 * spot's BetButtonScript to the given click and long-press callbacks. Before sending,
 * ParseBetIntoServerReadableForm groups placed bets by type through GetListOfBets and shapes them
 * into nested dictionaries keyed by type code. ParseServerGivenBetData reads the same shapes back
 * into BetHistory entries, using GetSpecialBetNumber to turn codes into positions that
 * ParseIntoServerBetType maps back to the same codes.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
namespace CasinoGames
{
    public static class BetUtility
    {
        /// <summary>
        /// Initialize table and allow us to put unique ID to each chip parent
        /// </summary>
        /// <param name="bettingParent"></param>
        /// <returns></returns>
        public static List<BetData> InitialiszeRouletteTable(Transform bettingParent)
        {
            // Each child of bettingParent is a group of bet spots and each grandchild is one spot,
            // so one BetData is produced per grandchild, in hierarchy order. For a normal group
            // the group's own name fixes the type of all its spots, e.g. a child named "Corner"
            // gives every grandchild type "11".
            List<BetData> betData = new List<BetData>();

            for (int i = 0; i < bettingParent.childCount; i++)
            {
                string betName = bettingParent.GetChild(i).transform.name.ToLower();
                // A group whose lowercased name contains "spec" holds mixed outside bets, so the
                // type is read per spot from each grandchild's name instead, e.g. grandchildren
                // "Red" and "Odd" get "13" and "2".
                bool isSpecialCase = betName.Contains("spec");

                //Always default it to straight
                string betType = "0";

                //If its not a special case lets parse it into server predefined betType ID
                if (!isSpecialCase)
                    betType = ParseIntoServerBetType(betName);

                for (int j = 0; j < bettingParent.GetChild(i).childCount; j++)
                {
                    //In case its special case lets add parameters according to it 
                    if (isSpecialCase)
                    {
                        // The grandchild name is passed without lowercasing;
                        // ParseIntoServerBetType lowercases it itself, so case does not matter
                        // here.
                        betName = bettingParent.GetChild(i).GetChild(j).name;
                        betType = ParseIntoServerBetType(betName);
                    }

                    //If we use only bet type and if its same then we don't have to use any other scripts on table parent
                    BetData chip = BetData.CreateRouletteInstance(bettingParent.GetChild(i).GetChild(j).gameObject, betType);
                    betData.Add(chip);
                }
            }
            return betData;
        }

        public static List<BetData> InitializeFunTargetTable(Transform bettingParent, Action<string> onClickonNumber, Action<string> onLongPressOrRightClick)
        {
            var datas = new List<BetData>();
            // The spots sit under a child named "ChipsBg"; Transform.Find returns null when it is
            // missing, and the loop below then throws.
            var chips = bettingParent.Find("ChipsBg");
            for (int i = 0; i < chips.childCount; i++)
            {
                // Spot IDs are 1-based child positions as strings, e.g. the third chip is "3", and
                // the button gets the same ID so its callbacks report the value stored in the
                // BetData; all spots share type "0".
                datas.Add(BetData.CreateFunTargetInstance((chips.GetChild(i).gameObject), (i + 1).ToString(), "0"));
                chips.GetChild(i).GetComponent<BetButtonScript>().Init((i + 1).ToString(), onClickonNumber, onLongPressOrRightClick);
            }
            return datas;
        }
        public static List<BetData> InitializeFunTargetTimerTable(Transform bettingParent, Action<string> onClickonNumber, Action<string> onLongPressOrRightClick)
        {
            var datas = new List<BetData>();
            // Same scheme as the fun target table, but the spots are read directly from
            // bettingParent; every child must carry a BetButtonScript, or GetComponent returns
            // null and Init throws.
            for (int i = 0; i < bettingParent.childCount; i++)
            {
                datas.Add(BetData.CreateFunTargetTimerInstance((bettingParent.GetChild(i).gameObject), (i + 1).ToString(), "0"));
                bettingParent.GetChild(i).GetComponent<BetButtonScript>().Init((i + 1).ToString(), onClickonNumber, onLongPressOrRightClick);
            }
            return datas;
        }
             
        public static List<BetData> InitializeAndarBaharTable(Transform bettingParent, Action<string> onClickonNumber, Action<string> onLongPressOrRightClick)
        {
            var datas = new List<BetData>();
            // The first 13 children are taken as rank bets with IDs "1" to "13" and type "28";
            // GetChild throws if bettingParent has fewer than 13 children.
            for (int i = 0; i < 13; i++)
            {
                datas.Add(BetData.CreateAndarBaharIntance(bettingParent.GetChild(i).gameObject, (i + 1).ToString(), "28"));
                bettingParent.GetChild(i).GetComponent<BetButtonScript>().Init((i + 1).ToString(), onClickonNumber, onLongPressOrRightClick);
            }
            // Each side bet uses its name as both position and button ID, with a type code that
            // GetSpecialBetNumber turns back into that same name, e.g. "22" gives "Heart", so bets
            // reported by the server match the spot. A side bet that is not found is skipped, so
            // the list holds 13 to 24 entries.
            var name = "Heart";
            if (bettingParent.TryGetComponentInChild(name, out BetButtonScript button1))
            {
                datas.Add(BetData.CreateAndarBaharIntance(button1.gameObject, name, "22"));
                button1.Init(name, onClickonNumber, onLongPressOrRightClick);
            }

            name = "Spade";
            if (bettingParent.TryGetComponentInChild(name, out BetButtonScript button2))
            {
                datas.Add(BetData.CreateAndarBaharIntance(button2.gameObject, name, "25"));
                button2.Init(name, onClickonNumber, onLongPressOrRightClick);
            }


            name = "Diamond";
            if (bettingParent.TryGetComponentInChild(name, out BetButtonScript button3))
            {
                datas.Add(BetData.CreateAndarBaharIntance(button3.gameObject, name, "23"));
                button3.Init(name, onClickonNumber, onLongPressOrRightClick);
            }


            name = "Club";
            if (bettingParent.TryGetComponentInChild(name, out BetButtonScript button4))
            {
                datas.Add(BetData.CreateAndarBaharIntance(button4.gameObject, name, "24"));
                button4.Init(name, onClickonNumber, onLongPressOrRightClick);
            }


            name = "RedCards";
            if (bettingParent.TryGetComponentInChild(name, out BetButtonScript button5))
            {
                datas.Add(BetData.CreateAndarBaharIntance(button5.gameObject, name, "20"));
                button5.Init(name, onClickonNumber, onLongPressOrRightClick);
            }


            name = "BlackCards";
            if (bettingParent.TryGetComponentInChild(name, out BetButtonScript button6))
            {
                datas.Add(BetData.CreateAndarBaharIntance(button6.gameObject, name, "21"));
                button6.Init(name, onClickonNumber, onLongPressOrRightClick);
            }


            name = "AceToSix";
            if (bettingParent.TryGetComponentInChild(name, out BetButtonScript button7))
            {
                datas.Add(BetData.CreateAndarBaharIntance(button7.gameObject, name, "26"));
                button7.Init(name, onClickonNumber, onLongPressOrRightClick);
            }
            //7
            name = "Seven";
            if (bettingParent.TryGetComponentInChild(name, out BetButtonScript button8))
            {
                datas.Add(BetData.CreateAndarBaharIntance(button8.gameObject, name, "34"));
                button8.Init(name, onClickonNumber, onLongPressOrRightClick);
            }


            name = "EightToKing";
            if (bettingParent.TryGetComponentInChild(name, out BetButtonScript button9))
            {
                datas.Add(BetData.CreateAndarBaharIntance(button9.gameObject, name, "27"));
                button9.Init(name, onClickonNumber, onLongPressOrRightClick);
            }

            
            name = "Andar";
            if (bettingParent.TryGetComponentInChild(name, out BetButtonScript button10))
            {
                datas.Add(BetData.CreateAndarBaharIntance(button10.gameObject, name, "18"));
                button10.Init(name, onClickonNumber, onLongPressOrRightClick);
            }


            name = "Bahar";
            if (bettingParent.TryGetComponentInChild(name, out BetButtonScript button11))
            {
                datas.Add(BetData.CreateAndarBaharIntance(button11.gameObject, name, "19"));
                button11.Init(name, onClickonNumber, onLongPressOrRightClick);
            }


            return datas;
        }

        public static List<BetData> InitializeDragonVsTigerTable(Transform bettingParent,Action<string> onClickonNumber, Action<string> onLongPressOrRightClick)
        {
            var datas = new List<BetData>();
            // Dragon vs Tiger spots use the same 1-based ID scheme and type "0" as the timer
            // table.
            for (int i = 0; i < bettingParent.childCount; i++)
            {
                datas.Add(BetData.CreateDragonVsTigerInstance((bettingParent.GetChild(i).gameObject), (i + 1).ToString(), "0"));
                bettingParent.GetChild(i).GetComponent<BetButtonScript>().Init((i + 1).ToString(), onClickonNumber, onLongPressOrRightClick);
            }
            return datas;
        }
        #region Server String Parsing

        /// <summary>
        /// Parse server given data and return as existing list of threaded bets.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static List<BetHistory> ParseServerGivenBetData(JsonData data)
        {
            List<BetHistory> tempBets = new List<BetHistory>();

            // A serialized payload of three characters or fewer, such as "{}" or "[]", returns
            // null rather than an empty list, so callers must check for null.
            if (data.ToJson().Length <= 3)
                return null;

            // The dictionary only supplies the key names; the values are read again from the
            // original JsonData below.
            Dictionary<string, object> dict = JsonUtility.ParseIntoObject<Dictionary<string, object>>(data.ToJson());

            List<string> keys = new List<string>();
            foreach (KeyValuePair<string, object> canvas in dict)
            {
                keys.Add(canvas.Key);
            }

            for (int i = 0; i < keys.Count; i++)
            {
                // Type "0" and type "28" hold position-to-amount maps, sent either as one object
                // or as an array of objects, e.g. {"0":{"17":50}} gives one entry at position "17"
                // with amount 50.
                if (keys[i] == "0" || keys[i] == "28")
                {
                    if (data[keys[i]].IsArray)
                    {
                        List<Dictionary<string, long>> dictionaryBet = JsonUtility.ParseIntoObject<List<Dictionary<string, long>>>(data[keys[i]].ToJson());
                        tempBets.AddRange(ParseDataIntoBetHistory(dictionaryBet));
                    }
                    else
                    {
                        Dictionary<string, long> dictionaryBet = JsonUtility.ParseIntoObject<Dictionary<string, long>>(data[keys[i]].ToJson());
                        tempBets.AddRange(ParseDataIntoBetHistory(dictionaryBet));
                    }
                }
                else if (keys[i] == "4" || keys[i] == "10" || keys[i] == "11" || keys[i] == "12")
                {
                    // Types "4", "10", "11" and "12" arrive as arrays of amount-to-numbers maps,
                    // e.g. {"4":[{"20":[1,2]}]} gives position "1_2" with amount 20.
                    List<Dictionary<string, long[]>> dictionaryBet = JsonUtility.ParseIntoObject<List<Dictionary<string, long[]>>>(data[keys[i]].ToJson());
                    tempBets.AddRange(ParseDataIntoBetHistory(dictionaryBet));
                }
                else
                {
                    // Any other key is an outside bet with a single amount, and its position list
                    // comes from GetSpecialBetNumber, e.g. {"13":30} gives the list for code "13"
                    // with amount 30; a non-numeric value makes double.Parse throw.
                    tempBets.Add(new BetHistory(GetSpecialBetNumber(keys[i]), double.Parse(data[keys[i]].ToString())));
                }
            }
            return tempBets;
        }

        /// <summary>
        /// Some parsing meth.
        /// </summary>
        /// <param name="dictionaryData"></param>
        /// <returns></returns>
        private static List<BetHistory> ParseDataIntoBetHistory(Dictionary<string, long> dictionaryData)
        {
            // Produces one BetHistory per key-value pair; an empty object gives an empty list.
            List<BetHistory> tempBets = new List<BetHistory>();

            foreach (var item in dictionaryData)
            {
                tempBets.Add(new BetHistory(item.Key, item.Value));
            }
            return tempBets;
        }
        private static List<BetHistory> ParseDataIntoBetHistory(List<Dictionary<string, long>> dictionaryData)
        {
            List<BetHistory> tempBets = new List<BetHistory>();

            // Flattens an array of such objects into one list.
            for (int i = 0; i < dictionaryData.Count; i++)
            {
                foreach (var item in dictionaryData[i])
                {
                    tempBets.Add(new BetHistory(item.Key, item.Value));
                }
            }
            return tempBets;
        }
        private static List<BetHistory> ParseDataIntoBetHistory(List<Dictionary<string, long[]>> dictionaryData)
        {
            List<BetHistory> tempBets = new List<BetHistory>();

            for (int i = 0; i < dictionaryData.Count; i++)
            {
                foreach (var item in dictionaryData[i])
                {
                    // Here the map is inverted: the key is the amount and the value holds the
                    // covered numbers, joined with underscores, e.g. [1,2,4,5] becomes "1_2_4_5";
                    // an empty array gives an empty position.
                    string key = "";
                    for (int j = 0; j < item.Value.Length; j++)
                    {
                        key += item.Value[j];

                        if (j < item.Value.Length - 1)
                            key += "_";
                    }
                    // The amount is parsed from the key text, so a non-numeric key throws.
                    tempBets.Add(new BetHistory(key, double.Parse(item.Key)));
                }
            }
            return tempBets;
        }

        /// <summary>
        /// We can not set string value as int key in json at start
        /// In case of special bet i.e 1st row, we send 00 as key and we recieve number
        /// We hardcode it on game server
        /// </summary>
        /// <param name="betType"></param>
        /// <returns></returns>
        private static string GetSpecialBetNumber(string betType)
        {
            // Maps a server type code to the local position string: outside bets get the
            // underscore-joined list of numbers they cover, side bets get their button name, and
            // unknown codes give "0". Every code ParseIntoServerBetType can return comes back as a
            // name it maps to the same code, e.g. "16" gives the second-row list, which maps back
            // to "16".
            switch (betType)
            {
                //straight
                case "0":
                    return "Straight";

                //split
                case "4":
                    return "Split";

                //Street
                case "10":
                    return "Street";

                //Corner
                case "11":
                    return "Corner";

                //Line
                case "12":
                    return "Line";

                //1st 12
                case "7":
                    return "1_2_3_4_5_6_7_8_9_10_11_12";

                //2nd 12
                case "8":
                    return "13_14_15_16_17_18_19_20_21_22_23_24";

                //3rd 12
                case "9":
                    return "25_26_27_28_29_30_31_32_33_34_35_36";

                //1 to 18
                case "5":
                    return "1_2_3_4_5_6_7_8_9_10_11_12_13_14_15_16_17_18";

                //19 to 36
                case "6":
                    return "19_20_21_22_23_24_25_26_27_28_29_30_31_32_33_34_35_36";

                // even
                case "1":
                    return "2_4_6_8_10_12_14_16_18_20_22_24_26_28_30_32_34_36";

                //odd
                case "2":
                    return "1_3_5_7_9_11_13_15_17_19_21_23_25_27_29_31_33_35";

                //red
                case "13":
                    return "1_3_5_7_9_12_14_16_18_19_21_23_25_27_30_32_34_36";

                //black
                case "14":
                    return "2_4_6_8_10_11_13_15_17_20_22_24_26_28_29_31_33_35";

                //1st row
                case "15":
                    return "1_4_7_10_13_16_19_22_25_28_31_34";

                //2nd row
                case "16":
                    return "2_5_8_11_14_17_20_23_26_29_32_35";

                //3rd row
                case "17":
                    return "3_6_9_12_15_18_21_24_27_30_33_36";

                //E_She_baharan
                case "18":
                return "Andar";

                //R_She_baharan
                case "19":
                    return "Bahar";

                //R card
                case "20":
                    return "RedCards";

                //B Card
                case "21":
                    return "BlackCards";

                //heart
                case "22":
                    return "Heart"; ;

                //diamond
                case "23":
                    return "Diamond"; ;

                //club
                case "24":
                    return "Club"; ;

                //E_card
                case "25":
                    return "Spade"; ;

                //A to 6
                case "26":
                    return "AceToSix"; ;

                //8_To_K
                case "27":
                    return "EightToKing"; ;

                //BettingBet
                case "28":
                    // Code "28" also yields "0"; ParseServerGivenBetData handles key "28" before
                    // it could reach here.
                    return "0";
                //Seven
                case "34":
                    return "Seven";

                default:
                    return "0";
            }
        }

        /// <summary>
        /// self explanatory
        /// </summary>
        /// <param name="betType"></param>
        /// <returns></returns>
        private static string ParseIntoServerBetType(string betType)
        {
            // Lowercasing lets both group names and raw grandchild names match the lowercase
            // patterns below.
            betType = betType.ToLower();

            // The substring checks run first and in this order, so the earliest match wins, e.g.
            // "Street Bets" contains "stre" and gives "10".
            if (betType.Contains("stra"))
                return "0";

            if (betType.Contains("split"))
                return "4";

            if (betType.Contains("stre"))
                return "10";

            if (betType.Contains("corn"))
                return "11";

            if (betType.Contains("line"))
                return "12";

            // Names that are the covered numbers themselves, as built by GetSpecialBetNumber, must
            // match exactly.
            switch (betType)
            {
                case "1_2_3_4_5_6_7_8_9_10_11_12":
                    return "7";

                case "13_14_15_16_17_18_19_20_21_22_23_24":
                    return "8";

                case "25_26_27_28_29_30_31_32_33_34_35_36":
                    return "9";

                case "1_2_3_4_5_6_7_8_9_10_11_12_13_14_15_16_17_18":
                    return "5";

                case "19_20_21_22_23_24_25_26_27_28_29_30_31_32_33_34_35_36":
                    return "6";

                case "2_4_6_8_10_12_14_16_18_20_22_24_26_28_30_32_34_36":
                    return "1";

                case "1_3_5_7_9_11_13_15_17_19_21_23_25_27_29_31_33_35":
                    return "2";

                case "1_3_5_7_9_12_14_16_18_19_21_23_25_27_30_32_34_36":
                    return "13";

                case "2_4_6_8_10_11_13_15_17_20_22_24_26_28_29_31_33_35":
                    return "14";

                case "1_4_7_10_13_16_19_22_25_28_31_34":
                    return "15";

                case "2_5_8_11_14_17_20_23_26_29_32_35":
                    return "16";

                case "3_6_9_12_15_18_21_24_27_30_33_36":
                    return "17";

                default:
                    break;
            }

            //1st 12
            if (betType.Contains("1st twe"))
                return "7";

            //2nd 12
            if (betType.Contains("2nd twe"))
                return "8";

            //3rd 12
            if (betType.Contains("3rd twe"))
                return "9";

            //1 to 18
            if (betType.Contains("1 to 18"))
                return "5";

            //19 to 36
            if (betType.Contains("19 to 36"))
                return "6";

            // even
            if (betType.Contains("even"))
                return "1";

            //odd
            if (betType.Contains("odd"))
                return "2";

            //red
            if (betType.Contains("red"))
                return "13";

            //black
            if (betType.Contains("black"))
                return "14";

            //1st row
            if (betType.Contains("1st row"))
                return "15";

            //2nd row
            if (betType.Contains("2nd row"))
                return "16";

            //3rd row
            if (betType.Contains("3rd row"))
                return "17";

            // An unrecognized name is logged and falls back to "0", the straight type.
            Debug.LogError("Unhandled bet type found = " + betType);
            //We have hardcoded list here DO NOT EVER EXPECT THIS BET TYPE AS DEFAULT
            return "0";
        }
        #endregion

        /// <summary>
        /// The purpose of this method is to parse our given bet data in clear format which can be easily send to game server.
        /// </summary>
        /// <param name="betData"></param>
        /// <returns>Dictionary with local bet keys and values</returns>
        public static Dictionary<object, object> ParseBetIntoServerReadableForm(this List<BetData> betData, Scenes m_scene)
        {
            // Bets with no amount are dropped and the rest are grouped into one entry per type
            // code, so each index is added to tempList at most once and Add never meets a
            // duplicate key.
            List<BetLocalData> localData = GetListOfBets(betData);

            // The listed scenes send bets grouped by type code; every other scene sends one flat
            // list under "0".
            bool isZeroIndexUsed = m_scene == Scenes.AmericanRoulette || m_scene == Scenes.RouletteTimer || m_scene==Scenes.FunCasino || m_scene == Scenes.AndarBahar || m_scene == Scenes.SuperOver;

            //First part of our code, in this first we create multiple requests.
            //We send BetType as per given in our table instead of sending everything at once in one request
            //This is how a general server hit works Lets see 
            /*
              "0" :  [ { "0" : 10} , {"1" : 120} , {"2" : 422} ] 
             */
            var tempList = new Dictionary<object, object>();
            if (isZeroIndexUsed)
            {
                for (int i = 0; i < localData.Count; i++)
                {
                    string index = localData[i].betType;
                    // Multi-number types send a list of one-entry maps. A position containing "_"
                    // is sent inverted as amount to numbers, e.g. "1_2" with amount 20 becomes
                    // {20:[1,2]}, while a single position becomes {position: amount}, e.g.
                    // {"17":50}.
                    if (index == "0" || index == "4" || index == "10" || index == "11" || index == "12" || index == "28")
                    {
                        var innerBetRoute = new List<object>();
                        for (int j = 0; j < localData[i].betHistory.Count; j++)
                        {
                            var innerDict = new Dictionary<object, object>();
                            if (localData[i].betHistory[j].betPosition.Contains("_"))
                            {
                                var split = localData[i].betHistory[j].betPosition.Split('_');

                                // Amounts are cast to long, which drops any fraction, e.g. 12.7
                                // becomes 12; a non-numeric part of the position makes int.Parse
                                // throw.
                                innerDict.Add((long)localData[i].betHistory[j].betAmount, split.ConvertoToInt());
                            }
                            else
                            {
                                innerDict.Add(localData[i].betHistory[j].betPosition, (long)localData[i].betHistory[j].betAmount);
                            }
                            innerBetRoute.Add(innerDict);
                        }
                        tempList.Add(index, innerBetRoute);
                    }
                    else
                    {
                        // Other types cover a fixed set of numbers, so only the amount of the
                        // group's first entry is sent, e.g. "13":30.
                        if (localData[i].betHistory.Count > 0)
                            tempList.Add(index, (long)localData[i].betHistory[0].betAmount);
                    }
                }
            }
            else
            {
                //!! DO NOT CHANGE THIS ALREADY CODE ALREADY SUCCESSFULLY WORKING !!
                var allLocalBets = new List<object>();
                // Each placed bet becomes a {position: amount} map in one flat list, with
                // positions sent unchanged, e.g. [{"5":10},{"1_2":20}].
                for (int i = 0; i < localData.Count; i++)
                {
                    for (int j = 0; j < localData[i].betHistory.Count; j++)
                    {
                        var innerDict = new Dictionary<object, object>();
                        innerDict.Add(localData[i].betHistory[j].betPosition, (long)localData[i].betHistory[j].betAmount);
                        allLocalBets.Add(innerDict);
                    }
                }
                tempList.Add("0", allLocalBets);
            }
            return tempList;
        }

        /// <summary>
        /// The purpose of this function is to return a list of BetLocalData
        /// Even if there are multiple duplicated bets it will combine them and return it as single
        /// </summary>
        /// <param name="betDataList"></param>
        /// <returns>list of container chips</returns>
        private static List<BetLocalData> GetListOfBets(List<BetData> betDataList)
        {
            // Groups bets by betTypeIndex in first-seen order, and each BetData with a positive
            // totalBetAmt adds its own BetHistory to its group. For example, bets of types "4",
            // "13" and "4" give two groups: "4" with two entries and "13" with one.
            List<BetLocalData> returnList = new List<BetLocalData>();

            for (int i = 0; i < betDataList.Count; i++)
            {
                //Jump the obvious cases of bet amount 0
                if (betDataList[i].totalBetAmt <= 0)
                    continue;

                // Set when a group for this type already exists, so no new group is created.
                bool isNotRepeated = false;
                for (int j = 0; j < returnList.Count; j++)
                {
                    if (returnList[j].betType == betDataList[i].betTypeIndex)
                    {
                        returnList[j].betHistory.Add(new BetHistory(betDataList[i]));
                        isNotRepeated = true;
                        break;
                    }
                }
                if (!isNotRepeated)
                {
                    var historydata = new BetLocalData();
                    historydata.betType = betDataList[i].betTypeIndex;
                    historydata.betHistory.Add(new BetHistory(betDataList[i]));
                    returnList.Add(historydata);
                }
            }
            return returnList;
        }

        #region Utilities
        /// <summary>
        /// Null or empty text gives 0; other text goes to int.Parse, which throws on non-numeric or
        /// out-of-range values.
        /// </summary>
        public static int ConvertoToInt(this string str)
        {
            if (string.IsNullOrEmpty(str))
                return 0;
            return int.Parse(str);
        }
        public static int[] ConvertoToInt(this string[] str)
        {
            // Converts element by element with the same rule, e.g. {"1","","3"} gives {1,0,3}; a
            // null array throws on Length.
            var returnArr = new int[str.Length];
            for (int i = 0; i < str.Length; i++)
            {
                if (string.IsNullOrEmpty(str[i]))
                    returnArr[i] = 0;
                else
                    returnArr[i] = int.Parse(str[i]);
            }
            return returnArr;
        }
        #endregion
    }
}
