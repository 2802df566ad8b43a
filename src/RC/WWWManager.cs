using UnityEngine;
using System.Collections.Generic;
using RC.UI;

/// <summary>
/// Менедджер POST-запросов. 
/// Организован как синглетон.
/// В любое время в любом месте можно сделать обращение к статическому статическому свойству Instance
/// Если объект в кампании отсутвовал, то он будет создан в единственном экземпляре на все кампанию.
/// </summary>
namespace RC
{
    /// <summary>
    /// Singleton that owns a pool of WWWPost child objects. SessionCounter limits how many of their
    /// requests run at the same time.
    /// </summary>
    public class WWWManager : MonoBehaviour 
    {
        public static readonly int COUNT_PARALLEL_SESSION = 5;
        /// <summary>
        /// Shared by every WWWPost. It goes up when a request starts and down after each finished
        /// attempt, so it counts requests in flight.
        /// </summary>
        public static int SessionCounter = 0;
    
        // приватное поле для хранения ссылки на объект.
        private static WWWManager instanceCache;

        // приватный конструктор, исключающий простое создание экземпляра класса. ключевое слово private в примере является необязательным.
        private WWWManager() { }

        // Пул объектов для корутинных WWW запросов
        private List<WWWPost> poolOfPostObjects = new List<WWWPost>();

        public static WWWManager Instance
        {
            get
            {
                // Unity's null check is also true after the cached object is destroyed. In that
                // case the object is looked up or created again.
                if (instanceCache == null) // если обращение первое, то необходимо найти/создать объект
                {   
                    // сначала мы пытаемся найти объект при помощи инструментов FindObjectOfType
                    instanceCache = FindObjectOfType<WWWManager>();
                    
                    // если данный объкт в игре отсутствует, то мы создаем его в единственном экземпляре 
                    if (instanceCache == null)
                    {   // конструирование игрового объекта. Объект получает имя, и к нему же добавляется  созданный на лету компонент
                        GameObject container = new GameObject("DD_WWWManager");
                        instanceCache = container.AddComponent<WWWManager>();    
                        
                        //Отмечаем созданный объект так, чтобы в случае смены кампании, данный объект не был уничтожен
                        DontDestroyOnLoad(instanceCache);
                    }
                }

                return instanceCache;
            }
        }

        public WWWPost NewPOSTRequest (string url)
        {
            Dictionary<string, string> post = new Dictionary<string, string>();
            return NewPOSTRequest(url, post, new Dictionary<string, string>());
        }

        public WWWPost NewPOSTRequest(string url, Dictionary<string, string> post, Dictionary<string, string> specialData)
        {
            WWWForm form = new WWWForm();
            string data = string.Empty;
            foreach (KeyValuePair<string, string> pair in post)
            {
                form.AddField(pair.Key, pair.Value);
                // This text only feeds the debug log and includes every posted value.
                data += "Post data: key=" + pair.Key + "; value=" + pair.Value + ";\n";
            }
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("WWWManager.NewPOSTRequest : data: \n" + data);
            return NewPOSTRequest(url, form.data, specialData);
        }

        public WWWPost NewPOSTRequest (string url, byte[] rawData, Dictionary<string, string> specialData)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("WWWManager.NewPOSTRequest : starting: url " + url);
            WWWPost post1 = getVacantPostObj();
            post1.StartRequest(url, rawData, specialData);
            return post1;
        }

        private WWWPost getVacantPostObj()
        {
            // Only a post in the completed state is reused. Posts that are none, active or in
            // progress are never handed out twice.
            foreach (WWWPost post in poolOfPostObjects)
            {   
                if (post.State == WWWPost.PostState.completed)
                {   
                    return post;
                }
            }
            GameObject container = new GameObject("www_Post");
            WWWPost post1 = container.AddComponent<WWWPost>();    
            // Parented under the manager so pooled posts share its lifetime across scene loads.
            container.transform.parent = gameObject.transform;
            poolOfPostObjects.Add(post1);
            return post1;
        }
    }
}
