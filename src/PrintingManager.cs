/*
 * Queues tickets and turns each one into a barcode PNG plus a text receipt under the application's
 * data folder. TakePrint adds a ticket to the queue. The WaitAndPrint coroutine moves one entry
 * every half second into currentPrintingData and asks the encoder for a barcode of its ticket id.
 * OnBarCodeGenerated, registered in Start, then saves the image and builds the receipt text, and
 * both files share the same rotating file number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public class PrintingManager : MonoBehaviour
{
    private const string FONT_STYLE = "Arial";
    private const int FONT_SIZE = 8;
    /// <summary>
    /// Static reference assigned in Awake; a later instance replaces it.
    /// </summary>
    public static PrintingManager instance = null;

    public QRCodeEncodeController barCodeManager;
    private string FILE_PATH = "";
    private string EMPTY_IMAGE_PATH = "";
    /// <summary>
    /// OnBarCodeGenerated advances this before writing, so file numbers cycle 2 through 10 and then
    /// 1, giving ten reusable PNG/text pairs that get overwritten in turn.
    /// </summary>
    int barCodeIndex = 1;

    [SerializeField] PrintingData currentPrintingData;
    List<PrintingData> printQueue = new List<PrintingData>();

    void Awake()
    {
        instance = this;
        // Every output file name is this prefix plus the current index and ".png" or ".txt".
        FILE_PATH = Application.dataPath + "/barCode_";
        EMPTY_IMAGE_PATH = Application.dataPath + "/emptyDummy.png";
    }

    void Start()
    {
        if (barCodeManager != null)
        {
            // Without an encoder this listener is never added and Encode is never called, so
            // queued tickets are dequeued but produce no files.
            barCodeManager.onQREncodeFinished.AddListener(OnBarCodeGenerated);
        }

        StartCoroutine(WaitAndPrint());
    }

    private void OnDestroy()
    {
        if (barCodeManager != null)
        {
            barCodeManager.onQREncodeFinished.RemoveListener(OnBarCodeGenerated);
        }
    }

    /// <summary>
    /// On Android the ticket is not queued, so no file is produced there.
    /// </summary>
    public void TakePrint(PrintingData printData)
    {
        Debug.LogError(printData.ticketId);
        if (Application.platform == RuntimePlatform.Android)
        {
            return;
        }

        printQueue.Add(printData);
    }

    /// <summary>
    /// Takes at most one ticket per half-second tick, oldest first; a null entry is removed from
    /// the queue and skipped.
    /// </summary>
    IEnumerator WaitAndPrint()
    {
        while (true)
        {
            if (printQueue.Count > 0)
            {
                currentPrintingData = printQueue[0];
                printQueue.RemoveAt(0);

                if (currentPrintingData != null)
                {
                    if (barCodeManager != null)
                    {
                        barCodeManager.Encode(currentPrintingData.ticketId);
                    }
                }
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Skipped on WebGL. Elsewhere the text is written to the prefix plus the current barCodeIndex,
    /// overwriting any earlier file with that number.
    /// </summary>
    public void PrintReports(string str)
    {
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            return;
        }
        File.WriteAllText(FILE_PATH + barCodeIndex + ".txt", str);
    }
        
    /// <summary>
    /// Lays bets out two per line; an odd count closes its last, half-filled line as well.
    /// </summary>
    public string GetAllBetsInStringFormatForOtherModes(List<CasinoGames.BetHistory> betData)
    {
        bool addExtraSpace = false;
        string resultingString = "Num     Bet     Num     Bet\n";
        CasinoGames.Scenes scene = CasinoGames.GameManager.instance.GetCurrentScene();
        for (int i = 0; i < betData.Count; i++)
        {
            addExtraSpace = !addExtraSpace;
            if (addExtraSpace)
            {
                // Bets i and i+1 share a line for even i; amounts are truncated to int and padded
                // by GetAmount.
                resultingString += CommonUtility.ConvertWheelNumberIntoLocalValue(betData[i].betPosition, scene) + "            " + GetAmount("" + ((int)betData[i].betAmount));
            }
            else
                resultingString += CommonUtility.ConvertWheelNumberIntoLocalValue(betData[i].betPosition, scene) + "            " + GetAmount("" + ((int)betData[i].betAmount)) + "\n";
        }
        if (betData.Count % 2 != 0)
            resultingString += "\n";

        return resultingString;
    }

    /// <summary>
    /// Right-pads to 13 characters, so "500" gets ten spaces; longer strings are left as they are.
    /// </summary>
    string GetAmount(string amount)
    {
        string whitespace = "";
        for (int i = amount.Length; i < 13; i++)
        {
            whitespace += " ";
        }
        return amount + whitespace;
    }

    /// <summary>
    /// Inserts "x" after the first two characters, so "0523" becomes "05x23"; anything shorter than
    /// four characters yields an empty string.
    /// </summary>
    string AddXInBetweenNumber(string num)
    {
        string newNumber = "";
        if (num.Length >= 4)
        {
            newNumber = num[0] + "" + num[1] + "x";
            for (int i = 2; i < num.Length; i++)
                newNumber += num[i];
        }
        return newNumber;
    }

    /// <summary>
    /// Formats Win100 bets two per line as number, quantity and amount. Quantity is the amount
    /// divided by the multiplier: a flat value parsed from m_multiplier, or, if it holds an "h", a
    /// value looked up by the number's hundreds digit (its row).
    /// </summary>
    public string GetAllBetsInStringFormatForWinGame(List<CasinoGames.BetHistory> betData, string m_multiplier)
    {
        string resultingString = "";
        int counter = -1;
        int[] multipliers = { 2, 2, 4, 6, 10, 10, 20, 40, 50, 50 };
        bool useArray = false;
        // With no multiplier string every bet uses 2. A value without "h" is parsed as an integer,
        // and int.Parse throws if it is not one.
        int multiplierAmount = 2;
        if (!string.IsNullOrEmpty(m_multiplier))
        {
            if (m_multiplier.ToLower().Contains("h"))
            {
                useArray = true;
                multipliers = new int[] { 2, 2, 4, 6, 10, 10, 20, 40, 50, 50 };
            }
            else
            {
                multiplierAmount = int.Parse(m_multiplier);
            }
        }

        for (int i = 0; i < betData.Count; i++)
        {
            // Bet positions are one-based; subtracting one and padding gives the four-character
            // number, so "524" becomes "0523".
            string strNum = ((int.Parse(betData[i].betPosition) - 1) + "").ParseHistoryNumber();
            counter++;
            int selectedMultiplierValue = multiplierAmount;
            if (useArray)
            {
                // The number's second digit (its row) indexes the 10-entry table, e.g. "0523"
                // gives 10.
                int firstDigit = int.Parse(strNum[1] + "");
                selectedMultiplierValue = multipliers[firstDigit];
            }
            // The quantity is truncated, so an amount of 55 at multiplier 10 gives 5.
            int q = (int)(betData[i].betAmount / selectedMultiplierValue);
            // counter is 0 for the first bet of a line and 1 for the second, after which it resets
            // and a newline ends the line. An odd final bet leaves its line unterminated.
            if (counter == 0)
                resultingString += ""+(AddSpaces(AddXInBetweenNumber(strNum), 6, false) + AddSpaces(q + "", 3, false) + AddSpaces("" + ((int)betData[i].betAmount), 4,false));
            else
            {
                resultingString += (AddSpaces(AddXInBetweenNumber(strNum), 6, false) + AddSpaces(q + "", 3, false) + AddSpaces("" + ((int)betData[i].betAmount), 4, false));
                if (counter >= 1)
                {
                    counter = -1;
                    resultingString += "\n";
                }
            }
        }

        return resultingString;
    }

    void OnBarCodeGenerated(Texture2D tex)
    {
        // The index is advanced before the null check, so a call with no current ticket still uses
        // up a file number.
        barCodeIndex++;
        if (barCodeIndex > 10)
            barCodeIndex = 1;
        string filePath = FILE_PATH + barCodeIndex + ".png";

        if (currentPrintingData == null)
        {
            Debug.Log("current printing null");
            return;
        }

        try
        {
            // The encoder's texture is copied first so the PNG is encoded from a CPU-readable
            // copy. A write failure is only logged, and the receipt is still produced.
            File.WriteAllBytes(filePath, DuplicateTexture(tex).EncodeToPNG());
        }
        catch (Exception ex)
        {
            Debug.Log("Error while writing png " + ex);
        }

        // Zero or negative bets are removed from the ticket's own list; stepping i back keeps the
        // element that slid into the removed slot from being skipped.
        for (int i = 0; i < currentPrintingData.betHistory.Count; i++)
        {
            if (currentPrintingData.betHistory[i].betAmount <= 0)
            {
                currentPrintingData.betHistory.RemoveAt(i);
                i--;
            }
        }

        int numberOfBet = -1;
        // This is half the bet count rounded up, i.e. the number of two-bet lines: 5 bets give 2,
        // then 3.
        numberOfBet = (int)(currentPrintingData.betHistory.Count / 2f);
        float res3 = currentPrintingData.betHistory.Count % 2f;
        if (res3 > 0.1f)
        {
            numberOfBet++;
        }
        string allstr = "";
        // Win100 receipts carry an optional reprint mark, the times, the login and the
        // number/quantity layout. Other scenes get a product header and the two-column layout.
        if (CasinoGames.GameManager.instance.GetCurrentScene() == CasinoGames.Scenes.Win100)
        {
            if (currentPrintingData.isRePrinting)
            {
                allstr = "Reprint\n";
            }
            allstr = allstr + "Adults Amusement Only\n" + "Date:- " + currentPrintingData.ticketTime + "\n" + "Game Time:- " + currentPrintingData.drawTime + "\n" + "LoginId:" + PlayerDataManager.GetPlayerGameDetails().userName + ",TotalPoint:" + currentPrintingData.totalBet + "\n" + "-----------------------------------" + "\n";

            allstr = allstr + GetAllBetsInStringFormatForWinGame(currentPrintingData.betHistory, currentPrintingData.multiplier) + "\n";
            allstr = allstr + "Point:- " + currentPrintingData.totalBet + "\n" + currentPrintingData.ticketId + "\n";
        }
        else
        {
            allstr = Application.productName + "\n";
            if (CasinoGames.GameManager.instance.GetCurrentScene() == CasinoGames.Scenes.CarRaceGame)
                allstr += "Game Name   : Car Race\n";
            else
                allstr += "Game Name   : Spin2WinProTimer\n";
            allstr = allstr + "TicketId    : " + currentPrintingData.ticketId + "\n" + "Ticket Time : " + currentPrintingData.ticketTime + "\n" + "--------------------------------------" + "\n";
            allstr = allstr + GetAllBetsInStringFormatForOtherModes(currentPrintingData.betHistory) + "\n" + "---------------------------------------------" + "\n";
            allstr = allstr + "Total Qty    : " + currentPrintingData.totalBet + "\n" + "Grand Points : " + currentPrintingData.totalBet + "\n" + "Won          : " + currentPrintingData.winAmt + "\n" + "TicketId    : " + currentPrintingData.ticketId + "\n";
        }
        GetStringHeight(allstr, FONT_SIZE, numberOfBet);
        // Writes the receipt as a .txt with the same index as the PNG written above.
        PrintReports(allstr);
    }

    /// <summary>
    /// Returns 14, or 23 when text is non-empty.
    /// </summary>
    int GetTotalDistance(string text)
    {
        int wordCount = 9;
        int distance = 5 + wordCount;
        if (text.Length != 0)
            distance += wordCount;

        return distance;
    }

    /// <summary>
    /// Pads to maxLength and then doubles the padding, so AddSpaces("7", 3, false) yields "7"
    /// followed by four spaces.
    /// </summary>
    string AddSpaces(string str, int maxLength, bool isAddBeforeText)
    {
        if (str.Length >= maxLength)
            return str;
        string whitespace = "";
        for (int i = str.Length; i < maxLength; i++)
        {
            whitespace += " ";
        }
        whitespace += whitespace;
        if (isAddBeforeText)
            return whitespace + str;
        else
            return str + whitespace;
    }

    /// <summary>
    /// The gap factor is 1.8 for one line or three and more, and 1.65 otherwise. For example, 20
    /// newlines at size 8 with factor 1.8 give 288.
    /// </summary>
    int GetStringHeight(string str, int fontSize, int numberOfBet = 0)
    {
        float gapMultiplier = 1.65f;
        if (numberOfBet >= 3 || numberOfBet == 1)
            gapMultiplier = 1.8f;

        return (int)(GetOccuranceOfString(str, "\n") * fontSize * gapMultiplier);
    }

    /// <summary>
    /// checkString is used as a regex pattern, so characters such as "." or "+" follow regex rules
    /// rather than matching literally.
    /// </summary>
    public int GetOccuranceOfString(string main, string checkString)
    {
        int count = 0;
        foreach (Match match in Regex.Matches(main, checkString))
        {
            count++;
        }
        return count;
    }

    /// <summary>
    /// Blits into a temporary ARGB32 render texture and reads it back with ReadPixels and Apply
    /// into a new Texture2D. It then restores the previously active render texture and releases the
    /// temporary one; the new texture is not destroyed here.
    /// </summary>
    public Texture2D DuplicateTexture(Texture2D source)
    {
        RenderTexture renderTex = RenderTexture.GetTemporary(
            source.width,
            source.height,
            0,
            RenderTextureFormat.ARGB32,
            RenderTextureReadWrite.Linear);

        Graphics.Blit(source, renderTex);
        RenderTexture previous = RenderTexture.active;
        RenderTexture.active = renderTex;
        Texture2D readableText = new Texture2D(source.width, source.height);
        readableText.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
        readableText.Apply();
        RenderTexture.active = previous;
        RenderTexture.ReleaseTemporary(renderTex);
        return readableText;
    }
}
