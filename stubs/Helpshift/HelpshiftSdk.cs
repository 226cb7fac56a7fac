// Stand-in for the Helpshift SDK (in-app FAQs and support). There is no support screen: install readies the SDK,
// and showFAQs writes the screen it opens, with its configuration, as one line to the log, as the device log
// shows it.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Helpshift
{
    public class HelpshiftSdk
    {
        static HelpshiftSdk s_instance;

        bool m_installed;

        public static HelpshiftSdk getInstance()
        {
            if (s_instance == null)
                s_instance = new HelpshiftSdk();
            return s_instance;
        }

        public void install()
        {
            m_installed = true;
        }

        public void showFAQs(Dictionary<string, object> configMap)
        {
            if (!m_installed)
            {
                Debug.LogError("[Helpshift] showFAQs called before install");
                return;
            }
            Debug.Log("[Helpshift] FAQs " + JsonConvert.SerializeObject(configMap));
        }
    }
}
