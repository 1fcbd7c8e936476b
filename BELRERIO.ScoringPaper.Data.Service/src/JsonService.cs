/*
 * Reads JSON files into Newtonsoft.Json values (a JArray, a JObject or a typed object) and writes
 * JSON text back to disk. Each loader first checks that the file exists, reads it whole with a
 * StreamReader, and then deserializes it. When the file is missing, a loader returns null or
 * default. Converting to a string and saving are separate calls, so callers convert an object
 * first and then pass the text to SaveJsonFile.
 */
using System;
using System.IO;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace BELRERIO.ScoringPaper.Data.Service
{
    public static class JsonService
    {
        /// <summary>
        /// Returns null when the file is missing, and the cast throws InvalidCastException when the
        /// root is not a JSON array.
        /// </summary>
        public static JArray LoadJson(string jsonPath)
        {
            JArray o = null;
            if (File.Exists(jsonPath))
            {
                string jsonString;
                using (StreamReader sr = new StreamReader(jsonPath, false))
                {
                    jsonString = sr.ReadToEnd().ToString();
                    sr.Close();
                }
                o = (JArray)JsonConvert.DeserializeObject(jsonString);
            }
            return o;
        }

        public static JObject LoadJsonObject(string jsonPath)
        {
            JObject o = null;
            if (File.Exists(jsonPath))
            {
                string jsonString;
                using (StreamReader sr = new StreamReader(jsonPath, false))
                {
                    jsonString = sr.ReadToEnd().ToString();
                    sr.Close();
                }
                o = (JObject)JsonConvert.DeserializeObject(jsonString);
            }
            return o;
        }

        public static string CovertToJson(Object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// Failures while deleting the old file are ignored, because the writer opened with append
        /// false overwrites the file anyway. Errors from the write itself reach the caller.
        /// </summary>
        public static void SaveJsonFile(string jsonString, string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch (Exception)
            {

            }
            
            using (StreamWriter sw = new StreamWriter(filePath, false))
            {
                sw.Write(jsonString);
                sw.Close();
            }
        }

        public static T LoadFormJsonFile<T>(string jsonPath)
        {
            // Stays default(T), which is null for reference types, when the file does not exist.
            T o =default(T);
            if (File.Exists(jsonPath))
            {
                string jsonString;
                using (StreamReader sr = new StreamReader(jsonPath, false))
                {
                    jsonString = sr.ReadToEnd().ToString();
                    sr.Close();
                }

                o = (T)JsonConvert.DeserializeObject<T>(jsonString);
            }
            return o;
        }
    }
}
