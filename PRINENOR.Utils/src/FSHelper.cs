/*
 * Wraps file and directory operations, where callers choose directory or file behaviour with the
 * fsType string; any value other than "Directory" is treated as a file. Copies overwrite existing
 * targets and create missing destination folders. A directory move falls back to copy-then-delete
 * when the target already exists.
 */
using System.IO;
using System.Text;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 文件与文件夹的操作（复制、移动、删除、写入）。类型参数 fsType 为 "File" 或 "Directory"。
    /// </summary>
    public static class FSHelper
    {
        public static bool DirectoryExists(string dir)
        {
            return Directory.Exists(dir);
        }

        public static void CreateDirectory(string dir)
        {
            Directory.CreateDirectory(dir);
        }

        /// <summary>
        /// 删除文件；文件不存在时什么也不做
        /// </summary>
        public static void DeleteFile(string file)
        {
            if (File.Exists(file))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// 复制文件（目标已存在时覆盖，目标文件夹不存在时建立）
        /// </summary>
        public static void CopyFile(string srcFile, string destFile)
        {
            string destDir = Path.GetDirectoryName(destFile);
            // Path.GetDirectoryName gives an empty string for a bare file name, and then there is
            // no folder to create.
            if (!string.IsNullOrEmpty(destDir))
            {
                Directory.CreateDirectory(destDir);
            }
            File.Copy(srcFile, destFile, true);
        }

        /// <summary>
        /// 复制文件或整个文件夹（含其下的全部文件与文件夹）
        /// </summary>
        public static void CopyFs(string fsType, string src, string dest)
        {
            if (fsType == "Directory")
            {
                Directory.CreateDirectory(dest);
                foreach (string file in Directory.GetFiles(src))
                {
                    File.Copy(file, Path.Combine(dest, Path.GetFileName(file)), true);
                }
                foreach (string dir in Directory.GetDirectories(src))
                {
                    // The recursion rebuilds the tree under dest, merging into folders that
                    // already exist and overwriting files with the same name.
                    CopyFs(fsType, dir, Path.Combine(dest, Path.GetFileName(dir)));
                }
            }
            else
            {
                CopyFile(src, dest);
            }
        }

        /// <summary>
        /// 移动文件或文件夹（目标已存在的文件被替换）
        /// </summary>
        public static void MoveFs(string fsType, string src, string dest)
        {
            if (fsType == "Directory")
            {
                MoveDirectory(src, dest);
            }
            else
            {
                // File.Move fails when the target exists, so the old target is removed first.
                DeleteFile(dest);
                File.Move(src, dest);
            }
        }

        /// <summary>
        /// 移动文件夹：目标不存在时整体移动，否则把其中的内容并入目标后删除源文件夹
        /// </summary>
        public static void MoveDirectory(string srcDir, string destDir)
        {
            if (!Directory.Exists(destDir))
            {
                // This move is tried only when the target is absent, which Directory.Move
                // requires.
                Directory.Move(srcDir, destDir);
                return;
            }
            CopyFs("Directory", srcDir, destDir);
            // The recursive delete runs after the copy, so the source is removed only once all its
            // content has been copied.
            Directory.Delete(srcDir, true);
        }

        /// <summary>
        /// 以指定编码（如 "utf-8"）写入文本文件（覆盖原有内容）
        /// </summary>
        public static void WriteFile(string file, string content, string encodingName)
        {
            File.WriteAllText(file, content, Encoding.GetEncoding(encodingName));
        }
    }
}
