// Stand-in for the MRGS SDK (namespace MRGS): there is no MRGS server off-device. init answers
// with empty server data on a later frame, users registered here are kept for the run, and
// payment reports are logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MRGS
{
    public interface IMRGSServerDataDelegate
    {
        void loadServerDataDidFinished(string json);
    }

    public class MRGService
    {
        private static readonly MRGService instance = new MRGService();

        private bool started;

        public static MRGService getInstance()
        {
            return instance;
        }

        public void init(IMRGSServerDataDelegate serverDataDelegate, string appId, string secret)
        {
            Debug.Log("MRGService: init " + appId + " (off-device, no server data)");
            Action deliver = null;
            deliver = () =>
            {
                Engine.Updated -= deliver;
                if (serverDataDelegate != null)
                {
                    serverDataDelegate.loadServerDataDidFinished("{}");
                }
            };
            Engine.Updated += deliver;
        }

        public void onStart()
        {
            started = true;
        }

        public void onStop()
        {
            started = false;
        }
    }

    public class MRGSUsers
    {
        public class MRGSUser
        {
            public string UserId { get; set; }
        }

        private static readonly MRGSUsers instance = new MRGSUsers();
        private readonly List<MRGSUser> users = new List<MRGSUser>();

        public static MRGSUsers getInstance()
        {
            return instance;
        }

        public List<MRGSUser> getAllUsers()
        {
            return new List<MRGSUser>(users);
        }

        public string registerUserWithId(string userId)
        {
            if (!users.Exists(u => u.UserId == userId))
            {
                users.Add(new MRGSUser { UserId = userId });
            }
            return userId;
        }

        // Succeeds only for a user registered before.
        public bool authorizeUserWithId(string userId)
        {
            return users.Exists(u => u.UserId == userId);
        }
    }

    public class MRGSBank
    {
        private static readonly MRGSBank instance = new MRGSBank();

        public static MRGSBank getInstance()
        {
            return instance;
        }

        public void sendPaymentInfo(string product, string transaction)
        {
            Debug.Log("MRGSBank: payment info " + product + " " + transaction);
        }
    }
}
