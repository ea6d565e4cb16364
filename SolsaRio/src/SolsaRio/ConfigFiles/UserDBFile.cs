using System.Collections.Generic;
using System.Linq;
using SolsaRio.Configurations.Users;
using SolsaRio.Data;
using SolsaRio.Enums;

namespace SolsaRio.ConfigFiles
{
    /// <summary>
    /// The user database: every user record one after another. Each record starts with its own
    /// length byte, which is how the records are told apart again.
    /// </summary>
    public sealed class UserDBFile : AbstractFile<User>
    {
        public override FileType FileType => FileType.FILE_TYPE_BIN;

        public override FileIDS FileID => FileIDS.USERDB_FILE;

        public override ushort FileHID => 0xFFFF;

        public override ushort FileVersion => 1;

        public override string Description => "Пользователи";

        public List<User> Users { get; private set; } = new List<User>();

        public override byte[] FileData
        {
            get => Users.SelectMany(u => u.GetData()).ToArray();
            set => Users = parse(value);
        }

        public UserDBFile(IEnumerable<User> users)
        {
            Users = users.ToList();
        }

        public UserDBFile(byte[] data) : base(data)
        {
        }

        private static List<User> parse(byte[] data)
        {
            var users = new List<User>();
            var offset = 0;
            // A record shorter than its header or running past the end ends the list.
            while (offset < data.Length)
            {
                var length = data[offset];
                if (length < User.DATALENGTH || offset + length > data.Length)
                    break;
                users.Add(new User(data.Skip(offset).Take(length).ToArray()));
                offset += length;
            }
            return users;
        }
    }
}
