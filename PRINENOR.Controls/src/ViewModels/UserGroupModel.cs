/*
 * Keeps the user group access list in UserGroupAccess.xml under the application path. The
 * constructor loads the file and, when no user list exists, seeds one with the current OS user and
 * writes it back. AddUser, RemoveUser and UpdateDefaultGroup change the in-memory list and rewrite
 * the whole file after each change. UserInfo is static, so every instance shares it, and
 * GetUserData matches against its UserName.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DPI.Application;
using DPI.Util;
using System.Linq;

namespace PRINENOR.Controls.ViewModels
{   
    public class UserGroupModel : IUserGroupModel
    {
        private UserGroupData _UserGroup;

        public static UserInfo UserInfo { get; set; } 

        public UserGroupModel()
        {         
            // The file is read first so that saved data wins. Defaults fill only what is missing,
            // and the file is written only when the user list had to be created.
            DeserializeUserGroup();
            if (UserInfo == null)
            {
                UserInfo = new UserInfo();
            }
            if (_UserGroup == null)
            {
                _UserGroup = new UserGroupData();
            }
            if (_UserGroup.UserGroupAccess == null)
            {
                _UserGroup.UserGroupAccess = new ObservableCollectionEx<User>();
                _UserGroup.UserGroupAccess.Add(new User() { Name = Environment.UserName});
                SerializeUserGroup();
            }
        }

        private void SerializeUserGroup()
        {
            TextWriter writer = null;
            try
            {
                String serializedData = Serializer<UserGroupData>.SerializeObject(_UserGroup);
                // A StreamWriter opened on a path replaces any existing file contents.
                writer = new StreamWriter(App.GetAbsoultePath("UserGroupAccess.xml"));
                if (writer != null)
                {
                    writer.Write(serializedData);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so callers are not told that the file
                // wasn't saved.
                DPI.Log.ErrorException(ex.Message, ex);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Flush();
                    writer.Close();
                    writer.Dispose();
                }
            }           
        }

        private void DeserializeUserGroup()
        {
            string fileName = App.GetAbsoultePath("UserGroupAccess.xml");
            // A missing file yields an empty group, which makes the constructor seed and save the
            // default list.
            if (!File.Exists(fileName))
            {
                _UserGroup = new UserGroupData();
                return;
            }

            TextReader reader = new StreamReader(fileName);
            if (reader != null)
            {
                string content = reader.ReadToEnd();

                // If this returns null, the constructor replaces it with an empty group.
                _UserGroup = Serializer<UserGroupData>.DeserializeObject(content);

                reader.Close();
                reader.Dispose();
            }
        }

        public User GetUserData()
        {
            // Returns null when there is no user list, the list is empty, or UserInfo has no user
            // name. Otherwise it returns the first user whose Name equals that user name, or null
            // if none matches.
            if (_UserGroup == null || _UserGroup.UserGroupAccess == null || _UserGroup.UserGroupAccess.Count == 0 
                || string.IsNullOrEmpty(UserInfo.UserName))
            {
                return null;
            }
            return _UserGroup.UserGroupAccess.Where(U => U.Name == UserInfo.UserName).FirstOrDefault();
        }

        public ObservableCollectionEx<User> GetAllUsersData()
        {
            return _UserGroup.UserGroupAccess;
        }

        public void AddUser(User user)
        {
            // User has no equality override, so Contains compares references; a new User object
            // with a name already in the list is still added and saved.
            if (!_UserGroup.UserGroupAccess.Contains(user))
            {
                _UserGroup.UserGroupAccess.Add(user);
                SerializeUserGroup();
            }
        }

        public void RemoveUser(User user)
        {
            // Matches by Name and removes the first user found. Nothing is removed or saved when
            // no name matches.
            User existingUser = _UserGroup.UserGroupAccess.Where(usr => usr.Name == user.Name).FirstOrDefault();
            if (existingUser != null)
            {
                _UserGroup.UserGroupAccess.Remove(existingUser);
                SerializeUserGroup();
            }
        }

        public void UpdateDefaultGroup(string userName, string subGroupName)
        {
            // Only the first user with this name is updated, and nothing is saved when the name
            // isn't in the list.
            User user = _UserGroup.UserGroupAccess.Where(U => U.Name == userName).FirstOrDefault();    
            if (user != null)
            {
                _UserGroup.UserGroupAccess.Where(U => U.Name == userName).FirstOrDefault().DefaultGroup = subGroupName;
                SerializeUserGroup();
            }        
        }
    }
}
