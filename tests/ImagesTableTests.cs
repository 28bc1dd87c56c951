/*
 * Each test gets its own temporary folder of image files with chosen bytes, which Dispose deletes.
 * The tests check that equal contents share one buffer name and count once in total_size. They
 * also check that equal length alone does not merge files, and that a file never added gets null.
 */
using System;
using System.IO;
using Xunit;

namespace DiagramDesigner.Tests
{
    public class ImagesTableTests : IDisposable
    {
        /// <summary>
        /// The GUID keeps each test instance's folder apart from the others.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "lct-images-" + Guid.NewGuid());

        public ImagesTableTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The bytes are the whole file; the name only tells paths apart, and the contents decide
        /// which buffer a file shares.
        /// </summary>
        private string image(string name, params byte[] content)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllBytes(path, content);
            return path;
        }

        [Fact]
        public void OneContentGetsOneBufferAndIsCountedOnce()
        {
            ImagesTable table = new ImagesTable();
            string first = image("a.png", 1, 2, 3);
            string copy = image("copy.png", 1, 2, 3);
            string other = image("b.png", 4, 5, 6, 7);

            table.addImage(first);
            table.addImage(copy);
            table.addImage(other);

            // Buffers are numbered in order of new contents: a.png makes image_buffer_0 and
            // copy.png reuses it, while b.png makes image_buffer_1. total_size is 3 + 4 = 7, with
            // the shared three bytes counted once.
            Assert.Equal("image_buffer_0", table.getImageBuffer(first));
            Assert.Equal("image_buffer_0", table.getImageBuffer(copy));
            Assert.Equal("image_buffer_1", table.getImageBuffer(other));
            Assert.Equal(7, table.total_size);
        }

        [Fact]
        public void ImagesOfOneLengthButOtherContentGetTheirOwnBuffers()
        {
            ImagesTable table = new ImagesTable();
            string first = image("a.png", 1, 2, 3);
            string second = image("b.png", 9, 8, 7);

            table.addImage(first);
            table.addImage(second);

            Assert.Equal("image_buffer_0", table.getImageBuffer(first));
            // Both files hold three bytes, but the bytes differ, so the second gets a buffer of
            // its own.
            Assert.Equal("image_buffer_1", table.getImageBuffer(second));
        }

        [Fact]
        public void AnImageNotAddedHasNoBuffer()
        {
            ImagesTable table = new ImagesTable();
            table.addImage(image("a.png", 1, 2, 3));

            // b.png holds a.png's bytes reversed and was never added, so it has no buffer.
            Assert.Null(table.getImageBuffer(image("b.png", 3, 2, 1)));
        }
    }
}
