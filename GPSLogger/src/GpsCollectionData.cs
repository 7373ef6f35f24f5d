/*
 * Manages the three output files of one named collection in one directory: a .csv client log, a
 * .wpt waypoint file and a .plt track file. The constructor deletes any existing files with those
 * names, then hands the paths to the track and waypoint objects and creates an empty csv, so each
 * new instance starts from scratch. Every filename property goes through GetCollectionFilePath,
 * which creates the directory on demand. ClientFileAddRow only appends to the csv that the
 * constructor created.
 */
using System;
using System.IO;

namespace GPSLogger
{
    class GpsCollectionData
    {
        public string CollectionName { get; set; }
        public OziTypes.OEWaypointFile WayPointFile { get; set; }
        public OziTypes.OETrackFile TrackPointFile { get; set; }

        private string collPath;
        public GpsCollectionData(string path, string collectionName)
        {
            CollectionName = collectionName;
            collPath = path;

            // Old files are removed before the track and waypoint objects are built, so no earlier
            // collection data carries over.
            if (File.Exists(this.GetClientLogFilename))
                File.Delete(this.GetClientLogFilename);

            if (File.Exists(this.GetOziRouteFilename))
                File.Delete(this.GetOziRouteFilename);

            if (File.Exists(this.GetOziWaypointFilename))
                File.Delete(this.GetOziWaypointFilename);

            TrackPointFile = new OziTypes.OETrackFile(this.GetOziRouteFilename);
            WayPointFile = new OziTypes.OEWaypointFile(this.GetOziWaypointFilename, "GPS Position logger");
            File.AppendAllText(this.GetClientLogFilename, "");
        }

        public void ClientFileAddRow(string row)
        {
            // Throws if the csv was removed after construction, rather than silently recreating
            // it.
            if (!File.Exists(this.GetClientLogFilename))
                throw new Exception("File does not exist " + this.GetClientLogFilename);
            File.AppendAllText(this.GetClientLogFilename, row + Environment.NewLine);
        }

        public string GetCollectionFilePath
        {
            get 
            {
                // With an empty path or name the filenames are not rooted; for example, an empty
                // path and name "Trip" give plain "Trip.csv" in the current directory.
                if (String.IsNullOrEmpty(collPath) || String.IsNullOrEmpty(CollectionName))
                    return String.Empty;
                if (!Directory.Exists(collPath))
                    Directory.CreateDirectory(collPath);

                return collPath;
            }
        }

        public string GetClientLogFilename
        {
            get
            {
                return Path.Combine(this.GetCollectionFilePath, this.CollectionName + ".csv");
            }
        }

        public string GetOziWaypointFilename
        {
            get
            {
                return Path.Combine(this.GetCollectionFilePath, this.CollectionName + ".wpt");
            }
        }

        public string GetOziRouteFilename
        {
            get
            {
                return Path.Combine(this.GetCollectionFilePath, this.CollectionName + ".plt");
            }
        }


    }
}
