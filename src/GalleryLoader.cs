/*
 * Keeps a protobuf database, stored as gallery_db.bdb in external storage, that maps each image's
 * file name to its element data, alongside camera settings. Start reads it. LoadImages converts
 * any .jpg without an .ifs and queues every .ifs path. The next Update instantiates one element
 * per queued file, reusing saved data, or placing new elements into free space through a Packer
 * when their texture changes. Save writes the database back from the quit, focus-loss and
 * level-unload handlers, and the saving flag keeps those writes from overlapping. ResetBounds
 * moves the main camera to frame what is loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ProtoBuf;
using UnityEngine;

public class GalleryLoader : MonoBehaviour {
    public GalleryElement defaultImage;
    public AreaHelper     newElementsArea;

    /// <summary>
    /// Field 1 maps file names with their extension, such as name.ifs, to element data; field 2
    /// carries the camera transform.
    /// </summary>
    [ProtoContract]
    public class GalleryDatabase {
        [ProtoMember(1)]
        public Dictionary<string, GalleryElement.ElementData> database =
            new Dictionary<string, GalleryElement.ElementData>();
        [ProtoMember(2)]
        public CameraSettings cameraSettings = new CameraSettings();
    }

    public static IFSSerializer IFSS = new IFSSerializer();
    private GalleryDatabase database;
    public Transform[] visibleElements;
    private bool allowQuit;

    /// <summary>
    /// Holds the entries for elements instantiated this session; Update copies it over
    /// database.database after each batch.
    /// </summary>
    private Dictionary<string, GalleryElement.ElementData> newDB =
        new Dictionary<string, GalleryElement.ElementData>();

    private Bounds bounds = new Bounds(new Vector3(-60, 0, 8), Vector3.zero);

    public string[] GetFileList() {
        string[] list = new string[database.database.Count];
        database.database.Keys.CopyTo(list, 0);
        return list;
    }

    /// <summary>
    /// Both the .jpg and the .ifs next to the given name are deleted, since the extension of
    /// filename is replaced, so either form may be passed.
    /// </summary>
    public void RemoveFile(string filename) {
        string filepath     = ExternalStorage.Dir + ExternalStorage.DirectorySeparatorChar + filename;
        string jpgPath      = Path.ChangeExtension(filepath, ".jpg");
        string ifsPath      = Path.ChangeExtension(filepath, ".ifs");
        RemoveFileAtPath(jpgPath);
        RemoveFileAtPath(ifsPath);
    }

    /// <summary>
    /// The database is keyed by bare file name.
    /// </summary>
    public void RemoveFileAtPath(string path) {
        File.Delete(path);
        string key = Path.GetFileName(path);
        if (database.database.ContainsKey(key)) {
            database.database.Remove(key);
        }
        // The key must also leave newDB, because the next Update that loads files copies newDB
        // back into the database and would restore it.
        newDB.Remove(key);
    }

    public Transform GetFile(string filename) {
        return database.database[filename].Transform;
    }

    private void Start() {
        //load positions
        string dbName       = ExternalStorage.Dir + ExternalStorage.DirectorySeparatorChar + "gallery_db.bdb";
        // The callback may get a null stream, and then an empty database is used; each visible
        // element widens the bounds by a unit cube at its position before the camera is placed.
        ExternalStorage.FileStream(dbName, FileMode.OpenOrCreate, fs => {
            //load from file
            if (fs != null) {
                database = new GalleryDatabase();
                IFSS.Deserialize(fs, database, typeof(GalleryDatabase));
                fs.Dispose();
            }
            if (database == null) {
                database = new GalleryDatabase();
            }
            LoadImages();
            foreach (var galleryElement in visibleElements) {
                bounds.Encapsulate(new Bounds(galleryElement.position, Vector3.one));
            }
            ResetBounds();
        });
    }

    private IEnumerator OnApplicationQuit() {
        print("on quit");
        if (!saving) {
            Save(null);
        }
        while (saving) {
            yield return null;
        }
    }

    private void OnDestroy() {
        print("on destroy");
    }

    private void OnDisable() {
        print("on disable");
    }

    private void OnLevelLoad() {
        print("on level load");
        LoadImages();
    }

    private void OnApplicationFocus(bool focus) {
        print("focus: " + focus);
        // Saves only when focus is lost, but rescans the folder on every focus change.
        if (!focus && !saving) {
            Save(null);
        }
        LoadImages();
    }

    private void OnLevelUnload() {
        print("level unload");
        if (!saving) {
            Save(null);
        }
    }

    private bool saving = false;

    /// <summary>
    /// The action runs after the write even when no stream was opened, but never when a save is
    /// already running or ExternalStorage.Dir is null.
    /// </summary>
    public void Save(Action action) {
        if (saving) {
            return;
        }
        saving = true;
        print("try saving");
        if (ExternalStorage.Dir == null)
        {
            saving = false;
            return;
        }

        print("updating database");
        ExternalStorage.FileStream(ExternalStorage.Dir + ExternalStorage.DirectorySeparatorChar + "gallery_db.bdb",
            FileMode.OpenOrCreate, fs => {
                if (fs != null) {
                    // OpenOrCreate keeps old contents, so truncating first stops a shorter
                    // database from leaving stale bytes after its end.
                    fs.SetLength(0);

                    IFSS.Serialize(fs, database);
                    fs.Flush();

                    fs.Dispose();
                }

                if (action != null) {
                    action();
                }
                print("saving done.");

                saving = false;
            });
    }

    
    #region File loading

    /// <summary>
    /// LoadImage skips names already in newDB, so paths queued again by a later rescan are not
    /// instantiated twice.
    /// </summary>
    private void Update() {
        if (filesToLoad.Count > 0) {
            foreach (string file in filesToLoad) {
                LoadImage(file);

            }
            database.database.Clear();
            // An entry read from gallery_db.bdb whose file was never loaded is dropped here and is
            // missing from the next save.
            database.database = new Dictionary<string, GalleryElement.ElementData>(newDB);
            filesToLoad.Clear();
        }
    }

    private volatile List<string> filesToLoad = new List<string>();

    /// <summary>
    /// Returns without touching the queue when ExternalStorage.Dir is null; otherwise the queue
    /// becomes the full paths of all .ifs files in that folder.
    /// </summary>
    public void LoadImages() {
        List<string> tempFiles = new List<string>();
        if(ExternalStorage.Dir == null)
            return;
        //allow for converting jpg to ifs
        string[] allJPGfiles = Directory.GetFiles(ExternalStorage.Dir, "*.jpg");
        if(allJPGfiles != null)
            foreach (string jpg in allJPGfiles) {
                string ifsPath = Path.ChangeExtension(jpg, ".ifs");
                if (!File.Exists(ifsPath)) {

                    MetaData.ExtractByteStream(jpg, stream => {
                        if (stream != null)
                            ExternalStorage.FileStream(ifsPath, FileMode.OpenOrCreate, FileAccess.Write, file => {
                                stream.CopyStream(file);
                                file.Flush();
                            });
                    });
                }
            }

        string[] allIFSfiles = Directory.GetFiles(ExternalStorage.Dir, "*.ifs");
        if (allIFSfiles != null) {
            tempFiles.AddRange(allIFSfiles);
            filesToLoad.Clear();
            filesToLoad.AddRange(tempFiles);
        }
    }

    #endregion

    /// <summary>
    /// Fits the bounds to the vertical field of view, scaling the x extent by height over width.
    /// Example: fov 60 gives cameraView 1; extents x 20 and z 10 on 1920x1080 give objectSize
    /// max(10, 11.25) = 11.25, and distance is also 11.25. Then h = sqrt(126.56 - 31.64) ≈ 9.74, so
    /// the camera sits at y ≈ 21.4 above the bounds centre. Zero-size bounds give y = 0.
    /// </summary>
    private void ResetBounds() {
        float objectSize = Mathf.Max(bounds.extents.z, bounds.extents.x*Screen.height / Screen.width);
        float cameraView = 2.0f * Mathf.Sin(Mathf.Deg2Rad * Camera.main.fieldOfView * 0.5f);
        float distance   = objectSize / cameraView;
        float h = Mathf.Sqrt(distance*distance - objectSize * objectSize / 4f);
        Camera.main.transform.position = new Vector3(bounds.center.x, h * 2f * 1.1f, bounds.center.z);
    }

    public void Reload() {
    }

    #region placing elements

    private void LoadImage(string filename) {
        string fileWithExtension = Path.GetFileName(filename);
        if (newDB.ContainsKey(fileWithExtension)) {
            return;
        }
        GalleryElement element = (GalleryElement)Instantiate(defaultImage);
        defaultImage.transform.position = new Vector3(0, 0, 0); //trick to force Awake
        element.transform.parent = transform.parent;
        element.name = Path.GetFileNameWithoutExtension(filename);
        bool boundsRecalculate = false;
        if (database == null) {
            database = new GalleryDatabase();
        }
        // A saved entry keeps its stored position. Only new entries listen for texture changes and
        // are placed once their size is known.
        if (database.database.ContainsKey(fileWithExtension)) {
            element.Data               = database.database[fileWithExtension];
            element.OnChangedTexture  -= PlaceInTemp;
            boundsRecalculate = true;
            PlaceInTemp(element);
        } else {
            element.Data              = new GalleryElement.ElementData();
            element.OnChangedTexture += PlaceInTemp;
            database.database.Add(fileWithExtension, element.Data);
        }
        element.Setup();
        newDB.Add(fileWithExtension, element.Data);
        // Saved elements widen the framed bounds by their renderer bounds, and the camera is
        // refitted once Setup has run.
        if (boundsRecalculate) {
            bounds.Encapsulate(element.GetComponentInChildren<Renderer>().bounds);
            ResetBounds();
        }
        element.FileName = filename;
    }

    /// <summary>
    /// Places an element at most once, which hasBeenPlaced guards through later texture changes.
    /// </summary>
    private void PlaceInTemp(GalleryElement element) {
        if (element.hasBeenPlaced) {
            return;
        }
        Bounds b = element.GetComponentInChildren<Renderer>().bounds;
        element.transform.position = GenerateNewPosition(b);
        element.hasBeenPlaced = true;
    }

    /// <summary>
    /// Every element with a Transform is marked as occupied in a Packer over newElementsArea. A
    /// free spot the size of bounds is then requested, with a random point in the area as fallback.
    /// </summary>
    private Vector3 GenerateNewPosition(Bounds bounds) {
        var packer = new Packer(newElementsArea.bounds);
        foreach (GalleryElement.ElementData data in database.database.Values) {
            if (data.Transform != null) {
                Bounds b2 = data.Transform.GetComponentInChildren<Renderer>().bounds;
                // z is mirrored as -1989.7 - z going in, and loc.y is mirrored the same way coming
                // out; the map is its own inverse: 10 becomes -1999.7 and back to 10.
                b2.center = new Vector3(b2.center.x,b2.center.y, -1989.7f - b2.center.z);
                packer.Occupy(b2);
            }
        }
        Vector2 loc;
        if (packer.FindArea(bounds, out loc)) {
            // The found location is shifted by half the element's size in x and z before mirroring
            // back; the height is a random value in [0, 1].
            loc += new Vector2(bounds.extents.x, bounds.extents.z);
            loc.y = -1989.7f - loc.y;
            return new Vector3(loc.x, UnityEngine.Random.value, loc.y);
        } else {
            return newElementsArea.GetRandomPosition();
        }
    }

    private Vector3 GenerateNewPosition() {
        return GenerateNewPosition(new Bounds(Vector3.zero, Vector3.one*4));
    }

    #endregion
}
