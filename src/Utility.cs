using System;
using System.Text.RegularExpressions;

public class Utility
{
    /// <summary>  
    /// 検証対象文字列のURLフォーマットチェック  
    /// </summary>  
    /// <param name="strValue">検証対象文字列</param>  
    /// <returns>検証結果（True：検証ＯＫ、False：検証ＮＧ）</returns>  
    public static bool CheckIsUrlFormat(string strValue)
    {
	    //URLの書式の正規表現  
	    //取得したアドレスのURLフォーマットチェック  
	    return CheckIsFormat(@"(http://)?([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?", strValue);
    }

    /// <summary>  
    /// 検証対象文字列の指定フォーマットチェック  
    /// </summary>  
    /// <param name="strRegex">正規表現</param>  
    /// <param name="strValue">検証対象文字列</param>  
    /// <returns>検証結果（True：検証ＯＫ、False：検証ＮＧ）</returns>  
    public static bool CheckIsFormat(string strRegex, string strValue)
    {
	    // Null, empty or whitespace-only input returns false without running the regex.
	    if (strValue != null && strValue.Trim() != string.Empty)
	    {
		    //正規表現空間を作る  
		    Regex regex = new Regex(strRegex);

		    //正規表現と比較すべき文字列を検証する  
		    if (regex.IsMatch(strValue))
		    {
			    return true;
		    }
	    }

	    //参照不可の場合はfalse  
	    return false;
    }
}
