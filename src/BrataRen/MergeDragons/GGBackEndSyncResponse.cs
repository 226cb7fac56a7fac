/*
 * Newtonsoft deserializes backend error JSON into this shape, and the cloud-save code reads only
 * result.type (checked non-null and non-empty) to classify failures.
 */
using Newtonsoft.Json;
using BrataRen;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.GameBackend;
using BrataRen.Framework.Services.GameBackend.Persistency;
using BrataRen.MergeDragons;

namespace BrataRen.MergeDragons
{
    public class GGBackEndSyncResponse
    {
        public GGBackEndSyncResponse.Result result;
        public class Result
        {
            // ---- On Fail ---
            public string status;
            public string type;
        }
    }
}
