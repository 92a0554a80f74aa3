/*
 * Loads game tables from a SQLite file into in-memory collections that other components read, and
 * writes single Animal columns back to it. The parameterless LoadData coroutine opens the
 * connection and fills obstacleInfoDic from the Animal table and the per-animal property tables.
 * It then reads missions, sign-in rows and the numbered level tables held by ResourceMgr, closes
 * the connection, and only then sets IsSucceed. Every reader loop yields a frame after numOfFrame
 * + 1 rows, so loading is spread over several frames. The database file lives under
 * persistentDataPath and is copied from the packaged assets when absent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Reflection;
using System.IO;
using System;
using UnityEngine.SceneManagement;

public class DBMgr : MonoBehaviour
{
    private static DBMgr me;

    /// <summary>
    /// Null whenever no connection is open. OpenSqlConnection reuses an open one and
    /// CloseSqlConnection sets it back to null, so callers test it for null to detect a failed
    /// open.
    /// </summary>
    private SqliteConnection _dbConnection;
    private bool isSucceed;
    private string dbFileName = "animalData.db";

    public List<SignInInfo> signInInfo = new List<SignInInfo>();
    public Dictionary<string, ObstacleInfo> obstacleInfoDic = new Dictionary<string, ObstacleInfo>();
    public List<MissionInfo> missionInfo = new List<MissionInfo>();
    public enum DbDType
    {
        Int,
        Str,
        Float,
        Long
    }
    /// <summary>
    /// Column types for zMission rows, matched by position to MissionInfo's public fields: two
    /// ints, then four strings.
    /// </summary>
    private DbDType[] mFieldList = new DbDType[6] { DbDType.Int, DbDType.Int, DbDType.Str, DbDType.Str, DbDType.Str, DbDType.Str };

    /// <summary>
    /// Rows read between frame yields. The check is ++num &gt; numOfFrame, so with 20 the counter
    /// reaches 21 on the 21st row, yields, and resets to 0.
    /// </summary>
    private int numOfFrame = 20;

    public static DBMgr Me { get { return me; } }
    void Awake() { me = this; }
    public bool IsSucceed { get { return isSucceed; } }

    string ConnectionPath
    {
        get { return Application.persistentDataPath + "/" + dbFileName; }
    }

    /// <summary>
    /// Does nothing if a connection is already open. If the open fails, it logs the error and
    /// leaves the field null, which LoadData and UpdateData check before reading.
    /// </summary>
    IEnumerator OpenSqlConnection()
    {
        if (_dbConnection != null)
            yield break;

        string _path = Application.persistentDataPath + "/" + dbFileName;
        if (string.IsNullOrEmpty(Application.persistentDataPath))
        {
            _path = Unipay.GetPath() + "/" + dbFileName;
        }

        if (!File.Exists(_path))
        {
            WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" + dbFileName);
            do { } while (!loadDB.isDone);
            File.WriteAllBytes(_path, loadDB.bytes);
            Debug.Log("Write file here");
        }

        string connection = "URI=file:" + _path;

        Debug.Log("Try get file open");
        try
        {
            _dbConnection = new SqliteConnection(connection);
            _dbConnection.Open();
        }
        catch (Exception e)
        {
            Debug.LogError("Android error!!!!! Open db fail. " + e.Message + "\n" + e.StackTrace);
            if (_dbConnection != null)
                _dbConnection = null;
        }
    }

    void CloseSqlConnection()
    {
        if (_dbConnection != null)
        {
            _dbConnection.Close();
            _dbConnection = null;
        }
    }

    /// <summary>
    /// Returns the IDs of missions at Pos, shuffled by inserting each at a random place among those
    /// already placed, the end included. Returns an empty list when none match.
    /// </summary>
    public List<int> GetRndTypeMission(int Pos)
    {
        List<int> list = new List<int>();
        foreach (var item in missionInfo)
        {
            if (item.Position == Pos)
            {
                list.Insert(UnityEngine.Random.Range(0, list.Count + 1), item.ID);
            }
        }
        return list;
    }

    /// <summary>
    /// Reads every row of tableName into a new T and appends it to rval, which is not cleared
    /// first. Column i is read with the getter chosen by fieldTypeList[i] and stored in T's i-th
    /// public field, so the leading fields must follow the table's column order. T needs a
    /// parameterless constructor, and the connection must already be open.
    /// </summary>
    public IEnumerator LoadData<T>(List<T> rval, DbDType[] fieldTypeList, string tableName)
    {
        Type type = typeof(T);
        FieldInfo[] fieldInfos = type.GetFields();

        string sql = "SELECT * FROM " + tableName;
        SqliteCommand cmd = new SqliteCommand(sql, _dbConnection);
        SqliteDataReader dr = cmd.ExecuteReader();

        int num = 0;
        while (dr.Read())
        {
            T info = (T)Activator.CreateInstance(typeof(T));
            for (int i = 0; i < fieldTypeList.Length; i++)
            {
                switch (fieldTypeList[i])
                {
                    case DbDType.Int:
                        fieldInfos[i].SetValue(info, dr.GetInt32(i));
                        break;
                    case DbDType.Str:
                        fieldInfos[i].SetValue(info, dr.GetString(i));
                        break;
                    case DbDType.Float:
                        fieldInfos[i].SetValue(info, dr.GetFloat(i));
                        break;
                    case DbDType.Long:
                        fieldInfos[i].SetValue(info, dr.GetInt64(i));
                        break;
                }
            }
            rval.Add(info);

            if (++num > numOfFrame)
            {
                num = 0;
                yield return null;
            }
        }
        dr.Close();
        dr = null;
        cmd = null;
    }

    /// <summary>
    /// isSucceed is cleared first so IsSucceed stays false until the last line; a failed open ends
    /// the coroutine here with it still false.
    /// </summary>
    public IEnumerator LoadData()
    {
        isSucceed = false;
        yield return StartCoroutine(OpenSqlConnection());
        if (_dbConnection == null)
            yield break;

        Type type = typeof(ObstacleInfo);
        FieldInfo[] fieldInfos = type.GetFields();

        Type _type = typeof(PropertyInfo);
        FieldInfo[] _fieldInfos = _type.GetFields();

        //animal obtacle property------------------------------------------------
        string sql = "SELECT * FROM Animal";
        SqliteCommand cmd = new SqliteCommand(sql, _dbConnection);
        SqliteDataReader dr = cmd.ExecuteReader();
        int num = 0;
        while (dr.Read())
        {
            if (++num > numOfFrame)
            {
                num = 0;
                yield return null;
            }

            ObstacleInfo info = new ObstacleInfo();
            // Column 0 is stored as a string in field 0 and each later column as an int in the
            // field of the same index; the last 13 fields are not read from the Animal table.
            for (int i = 0; i < fieldInfos.Length - 13; i++)
            {
                if (i == 0)
                {
                    fieldInfos[i].SetValue(info, dr.GetString(i));
                }
                else
                {
                    fieldInfos[i].SetValue(info, dr.GetInt32(i));
                }
            }

            // Enhance levels come from PlayerPrefs under id + "EnhanceLv", the string
            // SaveEnhanceLv writes, not from the database; when nothing was saved under that key,
            // fields 7 to 12 all start at 1.
            string enhanceLv = PlayerPrefs.GetString(info.id + "EnhanceLv");
            if (enhanceLv == string.Empty)
            {
                for (int i = 7; i < 13; i++)
                {
                    fieldInfos[i].SetValue(info, 1);
                }
            }
            else
            {
                // The saved string needs at least six comma-separated integers; for example
                // "2,1,1,3,1,1" sets field 7 to 2 and field 10 to 3.
                string[] lvs = enhanceLv.Split(',');
                for (int i = 0; i < 6; i++)
                {
                    fieldInfos[i + 7].SetValue(info, Convert.ToInt32(lvs[i]));
                }
            }            

            // Only animals with canJump equal to 1 get a property dictionary, read from the table
            // named id + "Property".
            if (info.canJump == 1)
            {
                info.property = new Dictionary<int, PropertyInfo>();
                sql = "SELECT * FROM " + info.id + "Property";
                SqliteCommand _cmd = new SqliteCommand(sql, _dbConnection);
                SqliteDataReader _dr = _cmd.ExecuteReader();
                while (_dr.Read())
                {
                    // fieldIndex walks ObstacleInfo fields from index 14, one per even column from 2
                    // on: columns 2, 4 and 6 go to fields 14, 15 and 16. When that column is 0, the
                    // field takes the row's level, and a later row overwrites an earlier one.
                    int fieldIndex = 13;
                    PropertyInfo _info = new PropertyInfo();
                    // Every column of a property row is read as an int into the matching
                    // PropertyInfo field, so the table needs at least as many integer columns as
                    // PropertyInfo has fields.
                    for (int i = 0; i < _fieldInfos.Length; i++)
                    {
                        int value = _dr.GetInt32(i);
                        _fieldInfos[i].SetValue(_info, value);
                        if (i > 0 && i % 2 == 0)
                        {
                            fieldIndex++;
                            if (value == 0)
                            {
                                fieldInfos[fieldIndex].SetValue(info, _info.level);
                            }
                        }
                    }
                    info.property.Add(_info.level, _info);
                    if (++num > numOfFrame)
                    {
                        num = 0;
                        yield return null;
                    }
                }
                _dr.Close();
                _dr = null;
                _cmd = null;
            }

            // Add throws on a repeated id, so each id may appear only once in Animal.
            obstacleInfoDic.Add(info.id, info);
        }
        dr.Close();
        dr = null;
        cmd = null;
        //animal obtacle property ends------------------------------------

        //mission-------------------------------------------------
        yield return StartCoroutine(LoadData(missionInfo, mFieldList, "zMission"));

        //signIn-------------------------------------------------
        yield return StartCoroutine(LoadData(signInInfo, new DbDType[3] { DbDType.Int, DbDType.Int, DbDType.Int }, "SignIn"));

        //race track data

        yield return StartCoroutine(LoadLevels(ResourceMgr.Me.guiderLevelInfos, "GuiderLevels", ConfigMgr.guiderNum));

        // Each level family is read from ConfigMgr's count of numbered tables into the matching
        // ResourceMgr list, one inner list per table.
        yield return StartCoroutine(LoadLevels(ResourceMgr.Me.easyLevelInfos, "EasyLevels", ConfigMgr.easyNum));
        yield return StartCoroutine(LoadLevels(ResourceMgr.Me.normalLevelInfos, "NormalLevels", ConfigMgr.normalNum));
        yield return StartCoroutine(LoadLevels(ResourceMgr.Me.hardLevelInfos, "HardLevels", ConfigMgr.hardNum));
        yield return StartCoroutine(LoadLevels(ResourceMgr.Me.crazeLevelInfos, "CrazeLevels", ConfigMgr.crazeNum));
        yield return StartCoroutine(LoadLevels(ResourceMgr.Me.ufoLevelInfos, "UfoLevels", ConfigMgr.ufoNum));

        yield return StartCoroutine(LoadLevels(ResourceMgr.Me.easyBombLevelInfos, "EasyBombLevels", ConfigMgr.easyBombNum));
        yield return StartCoroutine(LoadLevels(ResourceMgr.Me.normalBombLevelInfos, "NormalBombLevels", ConfigMgr.normalBombNum));
        yield return StartCoroutine(LoadLevels(ResourceMgr.Me.hardBombLevelInfos, "HardBombLevels", ConfigMgr.hardBombNum));

        CloseSqlConnection();

        isSucceed = true;
    }

    /// <summary>
    /// Reads tables tableName + 1 through tableName + tableNum, for example EasyLevels1 and
    /// EasyLevels2 when tableNum is 2, and appends one inner list per table in that order; a
    /// tableNum of 0 adds nothing.
    /// </summary>
    IEnumerator LoadLevels(List<List<LevelInfo>> levels, string tableName, int tableNum)
    {
        for (int i = 0; i < tableNum; i++)
        {
            List<LevelInfo> tableLevels = new List<LevelInfo>();
            yield return StartCoroutine(LoadLevelData(tableLevels, tableName + (i + 1).ToString()));
            levels.Add(tableLevels);
        }
    }

    /// <summary>
    /// Each row holds a z position in column 0 and up to five cells in columns 1 to 5. Every usable
    /// cell becomes a LevelInfo whose index is the cell value and whose x is the column minus 3, so
    /// columns 1 to 5 map to x from -2 to 2. Null cells and cells that are not ints are skipped.
    /// </summary>
    IEnumerator LoadLevelData(List<LevelInfo> levels, string tableName)
    {
        string sql = "SELECT * FROM " + tableName;
        SqliteCommand cmd = new SqliteCommand(sql, _dbConnection);
        SqliteDataReader dr = cmd.ExecuteReader();
        int num = 0;
        while (dr.Read())
        {
            for (int i = 1; i < 6; i++)
            {
                if (dr.IsDBNull(i))
                {
                    continue;
                }
                int value = -1;
                try
                {
                    value = dr.GetInt32(i);
                }
                catch
                {
                    Debug.LogError(tableName + "------/" + dr[i] + "/------" + i);
                    continue;
                }

                // A negative value in column 1 ends the row, so its other cells are not read;
                // negatives in columns 2 to 5 still produce entries.
                if (i == 1 && value < 0)
                {
                    break;
                }
                LevelInfo info = new LevelInfo();
                info.index = value;

                // Value 8 is shifted half a unit in x and value 18 raised to y 12; for example,
                // value 8 in column 2 of a row with z 40 lands at (-0.5, 0, 40).
                if (value == 8)
                {
                    info.localPos = new Vector3(i - 3 + 0.5f, 0, dr.GetInt32(0));
                }
                else if(value == 18)
                {
                    info.localPos = new Vector3(i - 3, 12, dr.GetInt32(0));
                }
                else
                {
                    info.localPos = new Vector3(i - 3, 0, dr.GetInt32(0));
                }
                levels.Add(info);
            }

            if (++num > numOfFrame)
            {
                num = 0;
                yield return null;
            }
        }
        dr.Close();
        dr = null;
        cmd = null;
    }

    /// <summary>
    /// Stores six enhance levels as one comma-separated string, which LoadData later splits in the
    /// same left-to-right order into fields 7 to 12. An id missing from obstacleInfoDic throws
    /// KeyNotFoundException.
    /// </summary>
    public void SaveEnhanceLv(string animalId)
    {
        ObstacleInfo info = obstacleInfoDic[animalId];
        string lvs = info.scoreEnhanceLv + "," + info.coinEnhanceLv + "," + info.invincibilityEnhanceLv + "," + info.attractEnhanceLv + ","
            + info.flyEnhanceLv + "," + info.sprintEnhanceLv;
        PlayerPrefs.SetString(info.id + "EnhanceLv", lvs);
    }

    /// <summary>
    /// Sets one Animal column for the row with the given ID by starting UpdateData on this object.
    /// Only the database row changes, so obstacleInfoDic keeps the values it loaded earlier.
    /// </summary>
    public void UpdateAnimalData(string columnName, int value, string id)
    {
        string sql = "UPDATE Animal SET " + columnName + "=@value WHERE ID=@id";
        StartCoroutine(UpdateData(sql, value, id));
    }

    IEnumerator UpdateData(string sql, int value, string id)
    {
        yield return StartCoroutine(OpenSqlConnection());
        if (_dbConnection == null)
            yield break;

        SqliteCommand cmd = new SqliteCommand(sql, _dbConnection);
        cmd.Parameters.AddWithValue("@value", value);
        cmd.Parameters.AddWithValue("@id", id);
        cmd.ExecuteNonQuery();
        cmd = null;
        CloseSqlConnection();
    }
}
