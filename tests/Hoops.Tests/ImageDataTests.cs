// Job 19: the image data helpers. Nothing in the program calls ByteArray or BitmapData (the README shows an
// example of each); BitString (HuffmanAlgorithm.cs) only holds a bit pattern's length and value, no behaviour.
using UnityEngine;
using Xunit;

public class ImageDataTests
{
	// Reading the bytes back does not end the buffer: later writes append after them.
	[Fact]
	public void ByteArrayGivesBackEveryByteWrittenAndGoesOnAppending()
	{
		ByteArray bytes = new ByteArray();
		bytes.writeByte(0x89);
		bytes.writeByte((byte)'P');
		// Reading does not clear the buffer: the third byte lands after the first two.
		Assert.Equal(new byte[] { 0x89, 0x50 }, bytes.GetAllBytes());
		bytes.writeByte((byte)'N');
		Assert.Equal(new byte[] { 0x89, 0x50, 0x4E }, bytes.GetAllBytes());
	}

	// Pixels are rows of `width`, bottom row first (as Texture2D.GetPixels gives them); a read outside the
	// bitmap takes the nearest edge pixel.
	[Theory]
	[InlineData(1, 0, 1)]
	[InlineData(2, 1, 5)]
	[InlineData(5, -1, 2)]
	[InlineData(-3, 9, 3)]
	public void BitmapDataReadsPixelsByRowAndClampsToTheEdge(int x, int y, int index)
	{
		// Red is index / 10, so each of the six pixels differs.
		Color[] pixels = new Color[6];
		for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color(i / 10f, 0f, 0f, 1f);
		BitmapData bitmap = new BitmapData(pixels, 3, 2);
		// The bitmap is 3 wide and 2 high, and index = y * 3 + x after clamping. (2,1) gives 5,
		// (5,-1) clamps to (2,0) = 2, and (-3,9) clamps to (0,1) = 3.
		Assert.Equal(pixels[index], bitmap.getPixelColor(x, y));
	}
}
