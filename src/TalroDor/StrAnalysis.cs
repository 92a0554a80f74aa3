using System.Collections.Generic;
namespace TalroDor
{
    /// <summary>
    /// Reads a mission's Condition or Reward text: "keyword:amount" pairs separated by commas,
    /// e.g. "分数:3000" or "抓捕狗:2,使用飞行:1"; keywords are StrMap keys.
    /// </summary>
    public class StrAnalysis
    {
        public Dictionary<string, int> StrMap = new Dictionary<string, int>();

        /// <summary>
        /// The (code, amount) pairs in text order.
        /// </summary>
        public List<int2> GetData(string text)
        {
            List<int2> list = new List<int2>();
            foreach (string pair in text.Split(','))
            {
                string[] kv = pair.Split(':');
                list.Add(new int2(StrMap[kv[0].Trim()], int.Parse(kv[1])));
            }
            return list;
        }
    }
}
