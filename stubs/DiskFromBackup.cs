// Stands in for the maker's disk-access library, which no registry serves: it writes a backup and
// the products it used to the folder named by the RIM_DISK setting, which takes the place of the
// controller's disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.XPath;

namespace DRAVEVIO.Robotics.RIM.DiskAccess
{
    /// <summary>
    /// Writes a disk on a background thread and reports each step through IStatusUpdate.
    /// </summary>
    public class DiskFromBackup
    {
        IStatusUpdate _status;
        /// <summary>
        /// Product name to the folder that holds it; locked, as the UI thread may replace it while
        /// a run reads it.
        /// </summary>
        Dictionary<string, string> _cache = new Dictionary<string, string>();
        Thread _thread;
        volatile bool _stop;
        long _total;
        long _copied;

        /// <summary>
        /// The products the last run could not find, in the backup's order.
        /// </summary>
        public List<string> missingProducts = new List<string>();

        public DiskFromBackup(IStatusUpdate status)
        {
            _status = status;
        }

        /// <summary>
        /// A product folder holds the product's manifest, named after the product.
        /// </summary>
        public static bool DirectoryContainsProduct(string path, string product)
        {
            return !string.IsNullOrEmpty(product) && Directory.Exists(path) && File.Exists(Path.Combine(path, product + ".rmf"));
        }

        public void InitiateDiskService(string backupDir, IEnumerable<string> productDirs, PlatformType platform)
        {
            // Copied here, as the caller's list belongs to the UI thread.
            var dirs = productDirs.ToList();
            _stop = false;
            Interlocked.Exchange(ref _total, 0);
            Interlocked.Exchange(ref _copied, 0);
            _thread = new Thread(() => Run(backupDir, dirs, platform));
            _thread.IsBackground = true;
            _thread.Start();
        }

        void Run(string backupDir, List<string> productDirs, PlatformType platform)
        {
            try
            {
                var nav = new XPathDocument(Path.Combine(backupDir, "system.xml")).CreateNavigator();
                var found = new Dictionary<string, string>();
                var missing = new List<string>();
                foreach (XPathNavigator media in nav.Select("//UsedMedia/Media/@path"))
                {
                    string product = media.Value.Split('\\', '/').Last();
                    string dir = Find(product, productDirs);
                    if (dir == null)
                        missing.Add(product);
                    else
                        found[product] = dir;
                }
                if (missing.Count > 0)
                {
                    missingProducts = missing;
                    _status.SetStatus(StateT.PROMPTING, Status.PRODUCT_DIR_ERROR, missing[0]);
                    return;
                }

                string disk = Environment.GetEnvironmentVariable("RIM_DISK");
                if (string.IsNullOrEmpty(disk) || !Directory.Exists(disk))
                {
                    _status.SetStatus(StateT.FAILURE, Status.DISK_NOT_FOUND, disk);
                    return;
                }
                _status.SetStatus(StateT.RUNNING, Status.WRITING_DISK, disk);

                var copies = found.Select(p => Tuple.Create(p.Value, Path.Combine(disk, "PRODUCTS", p.Key))).ToList();
                copies.Add(Tuple.Create(backupDir, Path.Combine(disk, "BACKUP")));
                Interlocked.Exchange(ref _total, copies.Sum(c => new DirectoryInfo(c.Item1).EnumerateFiles("*", SearchOption.AllDirectories).Sum(f => f.Length)));
                foreach (var copy in copies)
                {
                    Copy(copy.Item1, copy.Item2);
                }
                File.WriteAllText(Path.Combine(disk, "platform.txt"), platform.ToString());
                _status.SetStatus(StateT.DONE, Status.DISK_WRITTEN, disk);
            }
            catch (OperationCanceledException)
            {
                _status.SetStatus(StateT.FAILURE, Status.ABORTED, "");
            }
            catch (Exception e)
            {
                _status.SetStatus(StateT.FAILURE, Status.WRITE_ERROR, e.Message);
            }
        }

        /// <summary>
        /// The cached folder if it still holds the product, else the first direct subfolder of a
        /// product directory that does.
        /// </summary>
        string Find(string product, List<string> productDirs)
        {
            string dir;
            lock (_cache)
            {
                if (_cache.TryGetValue(product, out dir) && DirectoryContainsProduct(dir, product))
                    return dir;
            }
            dir = productDirs.Where(Directory.Exists).SelectMany(Directory.EnumerateDirectories)
                             .FirstOrDefault(d => DirectoryContainsProduct(d, product));
            if (dir != null)
            {
                lock (_cache)
                {
                    _cache[product] = dir;
                }
            }
            return dir;
        }

        void Copy(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (var file in new DirectoryInfo(source).GetFiles())
            {
                if (_stop)
                    throw new OperationCanceledException();
                file.CopyTo(Path.Combine(target, file.Name), true);
                Interlocked.Add(ref _copied, file.Length);
            }
            foreach (var dir in Directory.GetDirectories(source))
            {
                Copy(dir, Path.Combine(target, Path.GetFileName(dir)));
            }
        }

        public int GetPercentage()
        {
            long total = Interlocked.Read(ref _total);
            return total == 0 ? 0 : (int)(Interlocked.Read(ref _copied) * 100 / total);
        }

        /// <summary>
        /// Returns at once: the caller may be the thread that the run is waiting on.
        /// </summary>
        public void StopService()
        {
            if (_thread != null && _thread.IsAlive)
                _stop = true;
        }

        /// <summary>
        /// Writes the cache as lines of product, tab, folder.
        /// </summary>
        public void StoreCache(Stream stream)
        {
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 1024, true))
            {
                lock (_cache)
                {
                    foreach (var entry in _cache)
                        writer.WriteLine(entry.Key + "\t" + entry.Value);
                }
            }
        }

        /// <summary>
        /// Replaces the cache with the stream's lines; null empties it.
        /// </summary>
        public void RestoreCache(Stream stream)
        {
            lock (_cache)
            {
                _cache.Clear();
                if (stream == null)
                    return;
                using (var reader = new StreamReader(stream))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        var parts = line.Split('\t');
                        if (parts.Length == 2)
                            _cache[parts[0]] = parts[1];
                    }
                }
            }
        }
    }
}
