// Stand-in for the QR code plugin's encoder component (QRCodeEncodeController): Encode turns text into a QR code
// PNG with the QRCoder package, loads it into a Texture2D and raises onQREncodeFinished with it.
using QRCoder;
using UnityEngine;
using UnityEngine.Events;

public class QRCodeEncodeController : MonoBehaviour
{
    public UnityEvent<Texture2D> onQREncodeFinished = new UnityEvent<Texture2D>();

    public void Encode(string valueStr)
    {
        var texture = new Texture2D(2, 2);
        texture.LoadImage(PngByteQRCodeHelper.GetQRCode(valueStr, QRCodeGenerator.ECCLevel.M, 10));
        onQREncodeFinished.Invoke(texture);
    }
}
