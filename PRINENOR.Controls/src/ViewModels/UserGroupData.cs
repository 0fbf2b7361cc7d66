/*
 * XML shapes for the user group access file: a UserGroup root holding users, each with name and
 * defaultGroup attributes plus lists of the subgroups the user can and cannot reach.
 */
using System;
using System.Xml.Serialization;
using DPI.Util;

namespace PRINENOR.Controls.ViewModels
{
    [XmlRoot("UserGroup")]
    public class UserGroupData
    {       
       public ObservableCollectionEx<User> UserGroupAccess { get; set; }
    }

    public class User
    {
        [XmlAttribute("name")]
        public string Name = Environment.UserName;

        [XmlAttribute("defaultGroup")]
        public string DefaultGroup { get; set; }

        public ObservableCollectionEx<Subgroup> HasAccessToSubgroups { get; set; }

        public ObservableCollectionEx<Subgroup> NoAccessToSubgroups { get; set; }
    }

    public class Subgroup
    {
        [XmlAttribute("name")]
        public string Name { get; set; }
    }
}
