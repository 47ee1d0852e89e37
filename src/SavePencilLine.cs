/*
 * Turns the current maze scene into a serializable MLine and stores it as a .by file in the Maps
 * folder under persistentDataPath, and reads such files back. AddAllLine must run, with
 * pencilManager set, before Save, or Save writes the empty MLine made by the constructor. Files
 * are written with BinaryFormatter and then byte-shifted. GetSaveMapInfo undoes the shift,
 * deserializes through MapBinder, and returns null for a missing or unreadable file.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class SavePencilLine {
    private MLine mline;
    public PencilManager pencilManager;

    public SavePencilLine() {
        mline = new MLine();
    }

    /// <summary>
    /// Wall lines come from pencilManager.wall, but beans come from the pencil manager reached
    /// through CardManager. Each array is sized to its child count at call time.
    /// </summary>
    public void AddAllLine(string _creater) {
        mline.creater = _creater;
        mline.snakePoint = new double[2];
        mline.snakePoivtPoint = new double[2];

        Vector2 snakePoint = CardManager.Instance.MazeC.topHead.transform.position;
        mline.snakePoint[0] = snakePoint.x;
        mline.snakePoint[1] = snakePoint.y;        
        mline.snakePoivtPoint[0] = CardManager.Instance.MazeC.topHeadPoivt.position.x;
        mline.snakePoivtPoint[1] = CardManager.Instance.MazeC.topHeadPoivt.position.y;

        mline.mLines = new Line[pencilManager.wall.childCount];
        for (int i = 0; i < pencilManager.wall.childCount; i++) {
            int currInstantID = pencilManager.wall.GetChild(i).gameObject.GetInstanceID();
            Vector2[] currLinePoints = pencilManager.wall.GetChild(i).GetComponent<EdgeCollider2D>().points;
            Color currColor = pencilManager.wall.GetChild(i).GetComponent<LineRenderer>().startColor;
            mline.mLines[i] = AddLine(currLinePoints, pencilManager.wall.GetChild(i).transform.position,currColor, currInstantID);
        }

        mline.mbeans = new Bean[CardManager.Instance.MazeC.pencilManager.beanParent.childCount];
        for (int i = 0; i < CardManager.Instance.MazeC.pencilManager.beanParent.childCount; i++) {
            mline.mbeans[i] = AddBean(CardManager.Instance.MazeC.pencilManager.beanParent.GetChild(i).position);
        }

    }

    /// <summary>
    /// Every bean gets id 0, and only its x and y are kept.
    /// </summary>
    Bean AddBean(Vector3 _point) {
        Bean mb = new Bean();

        mb.id = 0;
        mb.points = new double[2];
        mb.points[0] = _point.x;
        mb.points[1] = _point.y;
        return mb;
    }

    Line AddLine(Vector2[] _points, Vector2 posit, Color _color, int _id) {
        Line mll = new Line();
        mll.id = _id;
        // Points are stored as flattened x, y pairs, so [(1,2),(3,4)] becomes [1,2,3,4] and the
        // array is twice the point count.
        mll.linePoints = new double[_points.Length * 2];

        for (int i = 0,j = 0; i < mll.linePoints.Length; i += 2,j++) {
            mll.linePoints[i] = _points[j].x;
            mll.linePoints[i+1] = _points[j].y;
        }
        // Colour is stored as r, g, b, a in that order.
        mll.color = new double[] { _color.r, _color.g,_color.b,_color.a };
        mll.position = new double[2];
        mll.position[0] = posit.x;
        mll.position[1] = posit.y;
        return mll;
    }

    public void Delete(string fileName) {
        string extension = ".by";
        // The name is passed without its extension, and a missing file is ignored.
        string path = Application.persistentDataPath + "/Maps" + "/" + fileName + extension;
        if (File.Exists(path)) {
            File.Delete(path);
        }
    }

    public void Save(string fileName = "") {
        // An empty name saves under a fixed default name. Any other name gets .by appended, so
        // callers pass it without the extension.
        if (fileName == string.Empty) {
            fileName = "未命名.by";
        } else {
            fileName += ".by";
        }

        if (!Directory.Exists(Application.persistentDataPath + "/Maps")) {
            Directory.CreateDirectory(Application.persistentDataPath + "/Maps");
        }
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Maps" + "/" + fileName);

        Stream stream = new MemoryStream();
        bf.Serialize(stream, mline);
        //加密数据
        byte[] bs = new byte[stream.Length];
        stream.Seek(0, SeekOrigin.Begin);
        stream.Read(bs, 0, bs.Length);
        stream.Close();
        // Even-indexed bytes are shifted up by 1 and odd-indexed bytes by 128, wrapping at 256.
        // For example, 255 at an even index becomes 0, and 200 at an odd index becomes 72.
        for (int i = 0; i < bs.Length; i++) {
            if (i % 2 == 0) {
                bs[i] = (byte)((bs[i] + 1) % 256);
            } else {
                bs[i] = (byte)((bs[i] + 128) % 256);
            }
        }
        file.Write(bs, 0, bs.Length);
        file.Close();
    }
    
    public static MLine GetSaveMapInfo(string fileName = "") {
        if (fileName == string.Empty) {
            fileName = "未命名.by";
        } else {
            fileName += ".by";
        }
        MLine ml = null;
        string path = Application.persistentDataPath + "/Maps" + "/" + fileName;
        if (File.Exists(path)) {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new MapBinder();
            FileStream fileStream = File.Open(path, FileMode.Open);
            byte[] bs = new byte[fileStream.Length];
            fileStream.Read(bs, 0, bs.Length);
            // Reverses the shift from Save: 0 at an even index returns to 255, and 72 at an odd
            // index returns to 200.
            for (int i = 0; i < bs.Length; i++) {
                if (i % 2 == 0) {
                    bs[i] = (bs[i] - 1) < 0 ? (byte)(255) : (byte)(bs[i] - 1);
                } else {
                    bs[i] = (bs[i] - 128) < 0 ? (byte)(bs[i] + 128) : (byte)(bs[i] - 128);
                }
            }
            fileStream.Close();
            // Any deserialization failure, including a type rejected by MapBinder, is logged and
            // gives a null result.
            try {
                Stream stream = new MemoryStream(bs);
                //填充数据
                ml = (MLine)bf.Deserialize(stream);
                stream.Close();
            } catch(System.Exception e) {
                ml = null;
                Debug.Log(e);
            } 
            
        }
        return ml;
    }

    public void UpdateMapChallInfo(string fileName, string _bestName, string _talk, int _star, float _bestTimer) {
        MLine ml = GetSaveMapInfo(fileName);
        if (ml != null) {
            ml.bestPlayerName = _bestName;
            ml.talk = _talk;
            ml.star = _star;
            ml.bestTimer = _bestTimer;
            // The loaded map replaces the held one, so Save writes the updated file rather than
            // whatever AddAllLine last collected. A missing or unreadable file changes nothing.
            mline = ml;
            Save(fileName);

        }
    }

    private sealed class MapBinder : SerializationBinder {
        /// <summary>
        /// Resolves only the listed map types, matched by full type name, and throws for any other
        /// name. The assembly name is not checked.
        /// </summary>
        public override System.Type BindToType(string assemblyName, string typeName) {
            System.Type[] allowed = { typeof(MLine), typeof(Line), typeof(Bean), typeof(Line[]), typeof(Bean[]), typeof(double[]) };
            foreach (System.Type type in allowed) {
                if (type.FullName == typeName) {
                    return type;
                }
            }
            throw new SerializationException("Unexpected type in map file: " + typeName);
        }
    }

    [System.Serializable]
    public class MLine {
        public string creater = string.Empty;//地图制作者；
        public string talk = string.Empty;//地图制作者的留言
        public string bestPlayerName = string.Empty;//挑战该地图成功的玩家名字
        /// <summary>
        /// 0 means no best time is recorded, and CardsSavePanel then shows an empty time.
        /// </summary>
        public float bestTimer = 0;//该玩家耗时
        public int star = 5;//该玩家对地图的评分
        public Line[] mLines;
        public Bean[] mbeans;
        public double[] snakePoint;
        public double[] snakePoivtPoint;
    }

    [System.Serializable]
    public struct Bean {
        public int id;
        public double[] points;
    }

    [System.Serializable]
    public struct Line {
        public int id;
        public double[] linePoints;
        public double[] color;
        public double[] position;
    }

}
