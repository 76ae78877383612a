/*
 * Requests the check-code image twice from one Site and expects two different PNGs. Each must have
 * the PNG signature, an IHDR chunk first and an IEND chunk last.
 */
using Xunit;

namespace Tests;

public class ImageTests
{
    [Fact]
    public async Task EachRequest_GivesANewCheckCodeImage()
    {
        var site = new Site();
        var images = new List<byte[]>();
        for (int i = 0; i < 2; i++)
        {
            HttpResponseMessage response = await site.Send("Include/Image.aspx");
            Assert.Equal("image/png", response.Content.Headers.ContentType?.MediaType);
            byte[] png = await response.Content.ReadAsByteArrayAsync();
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, png[..8]);
            Assert.Equal("IHDR", System.Text.Encoding.ASCII.GetString(png, 12, 4));
            // Width and height are big-endian at bytes 16 to 19 and 20 to 23, and this check reads
            // the last byte of each.
            Assert.True(png[19] > 0 && png[23] > 0, "the image has a width and a height");
            Assert.Equal("IEND", System.Text.Encoding.ASCII.GetString(png, png.Length - 8, 4));
            images.Add(png);
        }
        Assert.NotEqual(images[0], images[1]);
    }
}
