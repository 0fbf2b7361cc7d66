/*
 * Builds a display tree of configuration files found in one directory, choosing among three
 * file-naming schemes by a numeric code. ItemProvider.GetItems reads the directory once and
 * filters the file names for the chosen scheme. It then nests DirectoryItem nodes for year and
 * order number, ConfigurationFileItem nodes for line items, and FileItem leaves that carry each
 * file's full path and a version label. Node labels join localized prefixes from the device's
 * resource provider with pieces cut from the file name. The returned list holds at most one root
 * node.
 */
using DPI.Network;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Turns the files of a directory into the ConfigItem tree, reusing the device given at
    /// construction for every call.
    /// </summary>
    internal class ItemProvider
    {
        /// <summary>
        /// Supplies the localized label prefixes, through its ResourceProvider, for every node
        /// label built in GetItems.
        /// </summary>
        private DeviceUI _device;

        public ItemProvider(DeviceUI device)
        {
            _device = device;
        }

        /// <summary>
        /// Returns an empty list when the directory has no files or the code is not 0, 1 or 2.
        /// Codes 0 and 1 add the root only when some file matches, while code 2 adds it even when
        /// there are no .cfg files. The directory must exist, since DirectoryInfo.GetFiles throws
        /// otherwise.
        /// </summary>
        public List<ConfigItem> GetItems(string path, int configurationRegionCode)
        {
            List<ConfigItem> data = new List<ConfigItem>();

            DirectoryInfo directoryInfo = new DirectoryInfo(path);
            FileInfo[] configFiles = directoryInfo.GetFiles();

            if (configFiles != null && configFiles.Length > 0)
            {
                if (configurationRegionCode == 0)
                {
                    // Keeping only names with at least 8 characters before the first dot keeps the
                    // fixed Substring cuts below (2 year, 4 order, rest item) in range and leaves
                    // an item part of two or more characters.
                    configFiles = configFiles.Where(f => f.Name.Contains('.') ? f.Name.IndexOf(".") >= 8 : f.Name.Length >= 8).ToArray();
                    // GroupBy keeps first-seen order, so sorting by length here makes groups and
                    // their files list shorter names first, e.g. "2412345678" before
                    // "2412345678.002".
                    configFiles = configFiles.OrderBy(f => f.Name.Length).ToArray();
                    // Only all-digit names with at most one dotted digit suffix remain, so the
                    // year parses as an integer and Split('.') yields at most two parts.
                    List<FileInfo> configFilesList = configFiles.Where(fileInfo => Regex.IsMatch(fileInfo.Name, @"^\d+(\.\d+)?$")).ToList();

                    if (configFilesList != null && configFilesList.Count > 0)
                    {
                        configurationRegionCode = 0;

                        // The first two characters are a two-digit year, shown as 2000 plus its
                        // value, e.g. "24" gives 2024.
                        var yearWiseFiles = configFilesList.GroupBy(u => u.Name.Substring(0, 2)).Select(grp => grp.ToList()).ToList();
                        DirectoryItem availablefiles = new DirectoryItem() { Name = _device.ResourceProvider.GetString("res_Availablefiles") };
                        data.Add(availablefiles);
                        foreach (List<FileInfo> yearFiles in yearWiseFiles)
                        {
                            string yearName = _device.ResourceProvider.GetString("res_Year") + Convert.ToString(2000 + Convert.ToInt32(yearFiles[0].Name.Substring(0, 2)));
                            DirectoryItem yearsItem = new DirectoryItem() { Name = yearName };
                            availablefiles.Items.Add(yearsItem);
                            // Characters 2 to 5 form the four-character confirmation number, e.g.
                            // "1234" from "2412345678.002".
                            var confirmNoFiles = yearFiles.GroupBy(fileInfo => fileInfo.Name.Substring(2, 4)).Select(grp => grp.ToList()).ToList();
                            foreach (List<FileInfo> confirmNoFile in confirmNoFiles)
                            {
                                string confirmNoDisplayName = (_device.ResourceProvider.GetString("res_Confirm") + confirmNoFile[0].Name.Substring(2, 4));
                                DirectoryItem confirmNoItem = new DirectoryItem() { Name = confirmNoDisplayName };
                                yearsItem.Items.Add(confirmNoItem);

                                // The item number is everything from index 6 up to the first dot,
                                // or to the end when there is none, e.g. "5678" from
                                // "2412345678.002".
                                var lineItemNoFiles = confirmNoFile.GroupBy(fileInfo => (fileInfo.Name.Contains('.')) ? fileInfo.Name.Substring(6, fileInfo.Name.IndexOf('.') - 6) : fileInfo.Name.Substring(6, fileInfo.Name.Length - 6)).Select(grp => grp.ToList()).ToList();
                                foreach (List<FileInfo> lineItemNoFile in lineItemNoFiles)
                                {
                                    string lineItemNo = (_device.ResourceProvider.GetString("res_Item") + ((lineItemNoFile[0].Name.Contains('.')) ? lineItemNoFile[0].Name.Substring(6, lineItemNoFile[0].Name.IndexOf('.') - 6) : lineItemNoFile[0].Name.Substring(6, lineItemNoFile[0].Name.Length - 6)));
                                    ConfigurationFileItem lineItem = new ConfigurationFileItem() { Name = lineItemNo };
                                    confirmNoItem.Items.Add(lineItem);
                                    foreach (FileInfo fileInfo in lineItemNoFile)
                                    {
                                        // The text after the dot is the version, e.g. "002"; a
                                        // name without a dot gets the label "001".
                                        string[] fileNameArrary = fileInfo.Name.Split('.');
                                        string version = "001";
                                        if (fileNameArrary.Length > 1)
                                        {
                                            version = fileNameArrary[1];
                                        }
                                        FileItem fileItem = new FileItem() { Name = version, Path = fileInfo.FullName };
                                        lineItem.Items.Add(fileItem);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (configurationRegionCode == 1)
                {
                    // New format is a two-digit year, an underscore, a dot-terminated digit run,
                    // then a digit run ended by a dot or dash, for example "24_5000123.0010-2.cfg".
                    var newCfgFormatFiles = configFiles.Where(fileInfo => Regex.IsMatch(fileInfo.Name, @"^(\d{2}_)(\d+\.)(\d+[.-]).*$")).ToList();
                    if (newCfgFormatFiles != null && newCfgFormatFiles.Count > 0)
                    {
                        configurationRegionCode = 1;
                        // Year grouping and year labels work as in the code 0 branch; the regex
                        // guarantees two leading digits.
                        var yearWiseFiles = newCfgFormatFiles.GroupBy(u => u.Name.Substring(0, 2)).Select(grp => grp.ToList()).ToList();
                        DirectoryItem availablefiles = new DirectoryItem() { Name = _device.ResourceProvider.GetString("res_Availablefiles") };
                        data.Add(availablefiles);
                        foreach (List<FileInfo> yearGroupList in yearWiseFiles)
                        {
                            string sYearOfFile = yearGroupList[0].Name.Substring(0, 2);
                            string yearName = _device.ResourceProvider.GetString("res_Year") + Convert.ToString(2000 + Convert.ToInt32(sYearOfFile));
                            DirectoryItem yearsItem = new DirectoryItem() { Name = yearName };
                            availablefiles.Items.Add(yearsItem);
                            // The order number is the text between "YY_" and the first dot, e.g.
                            // "5000123" from "24_5000123.0010-2.cfg".
                            var yearSalesOrderWiseFiles = yearGroupList
                                .GroupBy(fileInfo => fileInfo.Name.Replace(yearGroupList[0].Name.Substring(0, 2) + "_", "").Split(new char[] { '.' })[0])
                                .Select(grp => grp.ToList()).ToList();
                            foreach (List<FileInfo> yearSalesOrderList in yearSalesOrderWiseFiles)
                            {
                                string sSalesOrderNumber = yearSalesOrderList[0].Name.Replace(sYearOfFile + "_", "").Split('.')[0];
                                string salesOrderNumberDisplayName = _device.ResourceProvider.GetString("res_SalesOrderNumber") + sSalesOrderNumber;
                                DirectoryItem salesOrderNoItem = new DirectoryItem() { Name = salesOrderNumberDisplayName };
                                yearsItem.Items.Add(salesOrderNoItem);

                                // The key drops the order number and keeps the text before the
                                // first dash, so "24_5000123.0010-2.cfg" and
                                // "24_5000123.0010-3.cfg" share the key "24_.0010"; a name without
                                // a dash keeps its whole remainder, e.g. "24_.0010.cfg", as its
                                // key.
                                var lineItemNoFiles = yearSalesOrderList
                                    .GroupBy(fileInfo => fileInfo.Name.Replace(sSalesOrderNumber, "").TrimEnd(new char[] { '.' }).Split('-')[0])
                                    .Select(grp => grp.ToList()).ToList();

                                foreach (List<FileInfo> lineItemNoFile in lineItemNoFiles)
                                {
                                    // Shows the line number without leading zeros: ".0010-2.cfg"
                                    // is cut to "0010" and then "10"; an all-zero number gives an
                                    // empty label.
                                    string lineItemNo = _device.ResourceProvider.GetString("res_LineNumber") + lineItemNoFile[0].Name.Replace(sYearOfFile + "_" + sSalesOrderNumber, "").TrimStart(new char[] { '.' }).Split('-')[0].TrimStart(new char[] { '0' });
                                    ConfigurationFileItem lineItem = new ConfigurationFileItem() { Name = lineItemNo };
                                    salesOrderNoItem.Items.Add(lineItem);
                                    foreach (FileInfo fileInfo in lineItemNoFile)
                                    {
                                        // The version is the text after the first dash, e.g.
                                        // "2.cfg"; with two or more dashes the first two pieces
                                        // after the first dash are rejoined, e.g. "2-A.cfg", and
                                        // later pieces are dropped; a name with no dash gets
                                        // "001".
                                        string[] fileNameArrary = fileInfo.Name.Split('-');
                                        string version = "001";
                                        if (fileNameArrary.Length > 2)
                                        {
                                            version = fileNameArrary[1] + "-" + fileNameArrary[2];
                                        }
                                        else if (fileNameArrary.Length > 1)
                                        {
                                            version = fileNameArrary[1];
                                        }

                                        FileItem fileItem = new FileItem() { Name = version, Path = fileInfo.FullName };
                                        lineItem.Items.Add(fileItem);
                                    }
                                }
                            }
                        }
                    }
                }
                // added this code block to allow users to select *.cfg files
                else if (configurationRegionCode == 2)
                {
                    // The extension match ignores case, so ".CFG" files are included as well.
                    var cfgFilesList = configFiles.Where(fileInfo => fileInfo.Extension.Equals(".cfg", StringComparison.InvariantCultureIgnoreCase)).ToList();

                    DirectoryItem availablefiles = new DirectoryItem() { Name = _device.ResourceProvider.GetString("res_Availablefiles") };
                    data.Add(availablefiles);

                    foreach (var cfgFile in cfgFilesList)
                    {
                        // Each file becomes its own line-item node named by the full file name,
                        // holding a single leaf labeled "001".
                        ConfigurationFileItem lineItem = new ConfigurationFileItem() { Name = cfgFile.Name };
                        availablefiles.Items.Add(lineItem);

                        FileItem fileItem = new FileItem() { Name = "001", Path = cfgFile.FullName };
                        lineItem.Items.Add(fileItem);
                    }
                }
            }

            return data;
        }
    }

    internal class ConfigItem
    {
        /// <summary>
        /// Display label: a localized prefix plus a piece of the file name for inner nodes, a
        /// version or fixed "001" for leaves.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Full file path; GetItems sets it only on FileItem leaves.
        /// </summary>
        public string Path { get; set; }
    }

    internal class DirectoryItem : ConfigItem
    {
        /// <summary>
        /// Created in the constructor so GetItems can add children without a null check.
        /// </summary>
        public List<ConfigItem> Items { get; set; }
        public DirectoryItem()
        {
            Items = new List<ConfigItem>();
        }
    }

    internal class ConfigurationFileItem : ConfigItem
    {
        /// <summary>
        /// Created in the constructor so GetItems can add leaves without a null check.
        /// </summary>
        public List<ConfigItem> Items { get; set; }
        public ConfigurationFileItem()
        {
            Items = new List<ConfigItem>();
        }
    }

    /// <summary>
    /// Leaf node whose Name is a version label and whose Path points at the file on disk.
    /// </summary>
    internal class FileItem : ConfigItem
    {
    }
}
