namespace DiagramDesigner
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;

    /// <summary>
    /// Class holding image paths and their corresponding image buffer names.
    /// </summary>
    class ImagesTable
    {
        public int image_buffer_index;
        public long total_size;

        /// <summary>
        /// The image table variable.
        /// </summary>
        private Dictionary<string, string> imageTable;

        /// <summary>
        /// Constructor to instantiate a new dictionary.
        /// </summary>
        public ImagesTable()
        {
            this.imageTable = new Dictionary<string, string>();
        }
       
       /// <summary>
       /// Check if the system has stored the particular name of the image.
       /// </summary>
       /// <param name="image">
       /// The image name.
       /// </param>
       /// <returns>
       /// True or false depending on if the image path exists.
       /// </returns>
       public bool hasImage(string image)
       {
               // Duplicates are found by MD5 of file contents, so the same image under another
               // path is still a match; every stored file is re-read on each call.
               byte[] my_hash;
               using(var md5 = MD5.Create())
               {
                   using (var stream = File.OpenRead(image))
                   {
                       my_hash = md5.ComputeHash(stream);
                   }
               }
               
               // A stored file that has since been deleted makes File.OpenRead throw here.
               foreach (KeyValuePair<string, string> kvp in this.imageTable.ToList())
               {
                   byte[] image_hash;
                   using (var md5 = MD5.Create())
                   {
                       using (var stream = File.OpenRead(kvp.Key))
                       {
                           image_hash = md5.ComputeHash(stream);
                       }
                   }
                   
                   if (my_hash.SequenceEqual(image_hash))
                       return true;
               }
           
           if (this.imageTable.ContainsKey(image))
               return true;
           return false;
       }

        /// <summary>
        /// Function to add an image to the system.
        /// </summary>
        /// <param name="image">
        /// The image to add.
        /// </param>
        public void addImage(string image)
        {
            if (this.hasImage(image))
            {
                return;
            }

            // Buffer names count up from image_buffer_index and are never reused: adding a.png,
            // b.png gives image_buffer_0 and image_buffer_1.
            string image_buffer = "image_buffer_" + this.image_buffer_index;
            this.imageTable.Add(image, image_buffer);
            this.image_buffer_index += 1;
            FileInfo image_info = new FileInfo(image);
            // total_size only grows; a skipped duplicate adds nothing.
            this.total_size += image_info.Length;
        }

       /// <summary>
       /// Function to return the image buffer corresponding to the image
       /// </summary>
       /// <param name="image">
       /// The image name.
       /// </param>
       /// <returns>
       /// The image buffer name.
       /// </returns>
       public string getImageBuffer(string image)
       {
           if (!this.hasImage(image))
           {
               return null;
           }

           
           byte[] content = File.ReadAllBytes(image);
           
           // Returns the stored entry whose file holds the same content, so a content
           // duplicate at another path resolves to an existing buffer rather than failing the
           // dictionary lookup below.
           foreach (KeyValuePair<string, string> kvp in this.imageTable)
           {
               if (content.SequenceEqual(File.ReadAllBytes(kvp.Key)))
               {
                   return kvp.Value;
               }
           }
           
           return this.imageTable[image];
       }
    }
}
