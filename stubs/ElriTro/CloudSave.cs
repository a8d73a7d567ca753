// Stand-in for the maker's ElriTro.CloudSave / ElriTro.Authentication packages (a sign-in and cloud-save service client): a local replacement keeping accounts and saves as files under CLOUDSAVE_DIR.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

namespace ElriTro.Authentication
{
    // Accounts on disk: <folder>/<account>/account.json holds the name, a random salt and SHA-256(salt + password); never the password.
    public static class LocalAccounts
    {
        private class Account
        {
            public string name;
            public string salt;
            public string hash;
        }

        // The CLOUDSAVE_DIR environment variable, else <working dir>/CloudSaveData; read at each call.
        public static string Folder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("CLOUDSAVE_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(Directory.GetCurrentDirectory(), "CloudSaveData") : dir;
            }
        }

        // A file-name-safe form: letters, digits, '-' and '_' kept, every other UTF-8 byte as ~XX.
        public static string SafeName(string text)
        {
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(text))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_')
                {
                    sb.Append(c);
                }
                else
                {
                    sb.Append('~').Append(b.ToString("X2"));
                }
            }
            return sb.ToString();
        }

        public static string AccountFolder(string username) => Path.Combine(Folder, SafeName(username));

        private static string AccountFile(string username) => Path.Combine(AccountFolder(username), "account.json");

        private static string Hash(byte[] salt, string password)
        {
            byte[] pwd = Encoding.UTF8.GetBytes(password);
            byte[] data = new byte[salt.Length + pwd.Length];
            salt.CopyTo(data, 0);
            pwd.CopyTo(data, salt.Length);
            return Convert.ToBase64String(SHA256.HashData(data));
        }

        // "OK" or the error text.
        public static string SignUp(string username, string password)
        {
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                return "Username and password are required";
            }
            if (File.Exists(AccountFile(username)))
            {
                return "Username already taken";
            }
            byte[] salt = RandomNumberGenerator.GetBytes(16);
            var account = new Account { name = username, salt = Convert.ToBase64String(salt), hash = Hash(salt, password) };
            Directory.CreateDirectory(AccountFolder(username));
            File.WriteAllText(AccountFile(username), JsonConvert.SerializeObject(account, Formatting.Indented));
            return "OK";
        }

        // "OK" or the error text.
        public static string SignIn(string username, string password)
        {
            if (string.IsNullOrEmpty(username) || !File.Exists(AccountFile(username)))
            {
                return "Unknown username";
            }
            var account = JsonConvert.DeserializeObject<Account>(File.ReadAllText(AccountFile(username)));
            string hash = Hash(Convert.FromBase64String(account.salt), password ?? "");
            bool same = CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(hash), Encoding.ASCII.GetBytes(account.hash));
            return same ? "OK" : "Wrong password";
        }
    }
}

namespace ElriTro.CloudSave
{
    using ElriTro.Authentication;

    // Tasks are completed at once, so the frame loop sees results immediately.
    public class CloudSave
    {
        public class OnSignedInEventArgs : EventArgs
        {
            public string username;
        }

        public event EventHandler<OnSignedInEventArgs> onSignedIn;
        public event EventHandler onSavingStart;
        public event EventHandler onSavingEnd;
        public event EventHandler onLoadingStart;
        public event EventHandler onLoadingEnd;

        public bool isSignedIn { get; private set; }
        public string connectedUsername { get; private set; }

        public void Init()
        {
            Directory.CreateDirectory(LocalAccounts.Folder);
        }

        // A successful sign up also signs in.
        public Task<string> SignUp(string username, string password)
        {
            string answer = LocalAccounts.SignUp(username, password);
            if (answer == "OK")
            {
                SignedIn(username);
            }
            return Task.FromResult(answer);
        }

        public Task<string> SignIn(string username, string password)
        {
            string answer = LocalAccounts.SignIn(username, password);
            if (answer == "OK")
            {
                SignedIn(username);
            }
            return Task.FromResult(answer);
        }

        private void SignedIn(string username)
        {
            isSignedIn = true;
            connectedUsername = username;
            onSignedIn?.Invoke(this, new OnSignedInEventArgs { username = username });
        }

        private string KeyFile(string key) => Path.Combine(LocalAccounts.AccountFolder(connectedUsername), "save_" + LocalAccounts.SafeName(key) + ".json");

        // Stores JsonUtility.ToJson(obj) under the key for the signed-in account.
        public Task SaveObject(string key, object obj)
        {
            if (!isSignedIn)
            {
                Debug.LogError("CloudSave :: cannot save '" + key + "': not signed in");
                return Task.CompletedTask;
            }
            onSavingStart?.Invoke(this, EventArgs.Empty);
            try
            {
                Directory.CreateDirectory(LocalAccounts.AccountFolder(connectedUsername));
                File.WriteAllText(KeyFile(key), JsonUtility.ToJson(obj));
            }
            finally
            {
                onSavingEnd?.Invoke(this, EventArgs.Empty);
            }
            return Task.CompletedTask;
        }

        // The stored object for the key, or null (default) when nothing is stored.
        public Task<T> Load<T>(string key)
        {
            if (!isSignedIn)
            {
                Debug.LogError("CloudSave :: cannot load '" + key + "': not signed in");
                return Task.FromResult(default(T));
            }
            onLoadingStart?.Invoke(this, EventArgs.Empty);
            try
            {
                string file = KeyFile(key);
                return Task.FromResult(File.Exists(file) ? JsonUtility.FromJson<T>(File.ReadAllText(file)) : default(T));
            }
            finally
            {
                onLoadingEnd?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
