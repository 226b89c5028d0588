// Stand-in for KSeF.Client's QrCodeService (KSeF.Client.Api.Services): QR code PNGs for invoice visualisations, made with QRCoder and SkiaSharp.
using QRCoder;
using SkiaSharp;

namespace KSeF.Client.Api.Services;

/// <summary>
/// Generowanie kodów QR (PNG) do wizualizacji faktur KSeF.
/// </summary>
public static class QrCodeService
{
    /// <summary>
    /// Generuje kod QR dla podanej treści jako PNG o boku <paramref name="resolutionPx"/> pikseli.
    /// </summary>
    /// <param name="payload">Treść kodu (np. link weryfikacyjny KSeF)</param>
    /// <param name="pixelsPerModule">Liczba pikseli na moduł kodu</param>
    /// <param name="resolutionPx">Docelowy bok obrazu w pikselach</param>
    /// <returns>Obraz PNG</returns>
    public static byte[] GenerateQrCode(string payload, int pixelsPerModule, int resolutionPx)
    {
        using var generator = new QRCodeGenerator();
        using var data = generator.CreateQrCode(payload, QRCodeGenerator.ECCLevel.M);
        var png = new PngByteQRCode(data).GetGraphic(pixelsPerModule);

        using var source = SKBitmap.Decode(png);
        using var resized = source.Resize(new SKImageInfo(resolutionPx, resolutionPx), new SKSamplingOptions(SKFilterMode.Nearest));
        using var image = SKImage.FromBitmap(resized);
        using var encoded = image.Encode(SKEncodedImageFormat.Png, 100);
        return encoded.ToArray();
    }

    /// <summary>
    /// Dodaje pod kodem QR etykietę (np. "CERTYFIKAT"), wyrównaną do prawej.
    /// </summary>
    /// <param name="qrPng">Obraz PNG kodu QR</param>
    /// <param name="label">Tekst etykiety</param>
    /// <param name="fontSizePx">Rozmiar czcionki w pikselach</param>
    /// <returns>Obraz PNG z etykietą</returns>
    public static byte[] AddLabelToQrCode(byte[] qrPng, string label, int fontSizePx)
    {
        using var qr = SKBitmap.Decode(qrPng) ?? throw new ArgumentException("Nieprawidłowy obraz PNG kodu QR", nameof(qrPng));
        using var font = new SKFont(SKTypeface.Default, fontSizePx);
        var labelHeight = (int)Math.Ceiling(fontSizePx * 1.5);

        using var surface = SKSurface.Create(new SKImageInfo(qr.Width, qr.Height + labelHeight));
        var canvas = surface.Canvas;
        canvas.Clear(SKColors.White);
        canvas.DrawBitmap(qr, 0, 0);
        using var paint = new SKPaint { Color = SKColors.Black, IsAntialias = true };
        canvas.DrawText(label, qr.Width - fontSizePx / 2f, qr.Height + fontSizePx, SKTextAlign.Right, font, paint);

        using var image = surface.Snapshot();
        using var encoded = image.Encode(SKEncodedImageFormat.Png, 100);
        return encoded.ToArray();
    }
}
