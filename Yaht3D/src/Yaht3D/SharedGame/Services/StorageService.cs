/*
 * Reads and writes JSON files under the user's local application data folder, encrypting their
 * text by default, and also reads plain JSON bundled with the app. Each path is given as an array
 * of segments that is appended to the local data root. Missing files and folders are treated as
 * empty: deletes do nothing, loads return the default value and listings return empty lists. All
 * work is done synchronously inside the async methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Newtonsoft.Json;
using Yaht3D.SharedGame.Models.GameSetup;

namespace Yaht3D.SharedGame.Services
{
    public class StorageService : IStorageService
    {
        /// <summary>
        /// Passed as the passphrase to every encrypt and decrypt call, so data saved through this
        /// class can only be read back through it.
        /// </summary>
        private const string PP = "PASSPHRASE_PLACEHOLDER";

        private readonly IEncryptionService encryptionService;

        public StorageService(IEncryptionService encryptionService)
        {
            this.encryptionService = encryptionService;
        }

        public async Task DeleteFileFromLocalStorage(string[] paths)
        {
            var filePath = GetLocalStoragePath(paths);
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        public async Task DeleteFolderFromLocalStorage(string[] paths)
        {
            var filePath = GetLocalStoragePath(paths);

            if (Directory.Exists(filePath))
            {
                // Deletes recursively, so a game folder and all its files go in one call.
                Directory.Delete(filePath, true);
            }
        }

        public async Task SaveToLocalStorage<T>(string[] paths, T data, bool useEncryption = true)
        {
            var filePath = GetLocalStoragePath(paths);
            var textToSave = JsonConvert.SerializeObject(data);
            // Data saved with encryption must also be loaded with useEncryption true, otherwise
            // decrypting or parsing fails and the load returns the default.
            var encryptedText = Encrypt(textToSave, useEncryption);

            // Creates the parent folders first, because File.WriteAllText does not create them; an
            // existing file is overwritten.
            EnsureFolderExists(filePath);
            File.WriteAllText(filePath, encryptedText);
        }

        /// <summary>
        /// Any exception, whether from reading, decrypting or deserialising, is caught and turns
        /// into default(T), so for class types the caller receives null.
        /// </summary>
        public async Task<T> LoadFromLocalStorage<T>(string[] paths, bool useEncryption = true, params JsonConverter[] converters)
        {
            T result = default(T);
            try
            {
                var filePath = GetLocalStoragePath(paths);

                if (File.Exists(filePath))
                {
                    var encryptedText = File.ReadAllText(filePath);
                    result = JsonConvert.DeserializeObject<T>(Decrypt(encryptedText, useEncryption), converters);
                }
            }
            catch (Exception e)
            {
            }
            return result;
        }

        private void EnsureFolderExists(string filePath)
        {
            var fileInfo = Path.GetDirectoryName(filePath);
            
            if (!Directory.Exists(fileInfo))
            {
                Directory.CreateDirectory(fileInfo);
            }
        }

        /// <summary>
        /// For segments OfflineGames, abc and 1 this gives
        /// &lt;LocalApplicationData&gt;/OfflineGames/abc/1.
        /// </summary>
        private string GetLocalStoragePath(string[] paths)
        {
            return Path.Combine(
                new[] {   
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
                }.Concat(paths).ToArray()
            );
        }

        /// <summary>
        /// Reads from the app package through TitleContainer without decryption, and unlike the
        /// local loads it lets exceptions reach the caller.
        /// </summary>
        public async Task<T> LoadFromAppPackage<T>(string filePath)
        {
            T result;
            
            // streamreader will dispose the stream
            using (var stream = TitleContainer.OpenStream(filePath))
            {
                using (var reader = new StreamReader(stream))
                {
                    using (var jsonReader = new JsonTextReader(reader))
                    {
                        var serializer = new JsonSerializer();
                        result = serializer.Deserialize<T>(jsonReader);
                    }
                }
            }

            await Task.CompletedTask;
            return result;
        }

        public async Task<List<string>> ListFilesInFolder(string[] folderPath)
        {
            await Task.CompletedTask;

            List<string> files = null;
            var fullFolderPath = GetLocalStoragePath(folderPath);
            try
            {
                // Returns full file paths, not bare names.
                files = Directory.EnumerateFiles(fullFolderPath).ToList();
            }
            catch (DirectoryNotFoundException e)
            {
                
            }

            return files ?? new List<string>();
        }
        
        public async Task<List<string>> ListFoldersInFolder(string[] folderPath)
        {
            await Task.CompletedTask;

            List<string> folders = null;
            var fullFolderPath = GetLocalStoragePath(folderPath);
            try
            {
                if (Directory.Exists(fullFolderPath))
                {
                    // Returns full directory paths, not bare names; a missing folder leaves the
                    // list null, which becomes an empty list below.
                    folders = Directory.EnumerateDirectories(fullFolderPath).ToList();
                }
            }
            catch (DirectoryNotFoundException e)
            {
                
            }

            return folders ?? new List<string>();
        }

        private string Encrypt(string plainText, bool useEncryption)
        {
            return useEncryption ? encryptionService.Encrypt(plainText, PP) : plainText;
        } 
        
        private string Decrypt(string cipherText, bool useEncryption)
        {
            return useEncryption ? encryptionService.Decrypt(cipherText, PP) : cipherText;
        }
    }
}
