/*
 * Loads the question list for one section by name: a downloaded JSON file at the persistent data
 * path under the section's folder and its data file is preferred, otherwise the bundled text
 * resource Data/<name> is used. Any exception while reading or parsing the downloaded file falls
 * back to the bundled resource, so that resource must always hold valid JSON.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using System.Text;

//Class responsible for load the list of itens to be guessed
public static class LoadData
{
    public static DataQuestion[] GetData(string data)
    {
        string dataPath = Path.Combine(Application.persistentDataPath + "/" + data, "data");

        DataCollection dataCollection;
        TextAsset textAsset;

        try
        {
            if (File.Exists(dataPath))
            {
                byte[] bytes = File.ReadAllBytes(dataPath);

                string json = Encoding.UTF8.GetString(bytes);
                dataCollection = JsonUtility.FromJson<DataCollection>(json);
                // An empty file parses to null: it falls back as a parse error does.
                if (dataCollection == null)
                    throw new InvalidDataException(dataPath);
            }
            else
            {
                textAsset = Resources.Load<TextAsset>("Data/" + data);
                dataCollection = JsonUtility.FromJson<DataCollection>(textAsset.text);

            }
        }
        catch(Exception e)
        {
            // Same fallback as the missing-file branch, reached on read errors, malformed JSON and
            // the null result thrown above.
            textAsset = Resources.Load<TextAsset>("Data/" + data);
            dataCollection = JsonUtility.FromJson<DataCollection>(textAsset.text);
        }

        return dataCollection.questions;
    }
}

/// <summary>
/// Root shape JsonUtility fills: an object whose questions array holds DataQuestion records.
/// </summary>
[System.Serializable]
class DataCollection
{
    public DataQuestion[] questions;
}

[System.Serializable]
public class DataQuestion
{
    public string id;
    public string linkImage;
    public string channel;
    public string subscribers;
}
