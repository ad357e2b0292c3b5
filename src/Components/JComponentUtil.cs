/*
 * Looks up GameObjects and Components under a host in a Unity hierarchy, and builds
 * slash-separated audio setting paths from a node up to its canvas. Every child lookup and add
 * method calls GetChild first. When the host or the child is missing it returns null or
 * default(T), and only after that does it read or add the Component. The static OPEN_LOG_WARNING
 * switch, false here, gates every warning, so failed lookups stay silent unless it is turned on.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameUI.Components
{
    /// <summary>
    /// 提供对次级GameObject和Component的查找功能
    /// </summary>
    public class JComponentUtil
    {
        //是否进行详细的异常报告
        private static bool OPEN_LOG_WARNING = false;

        /// <summary>
        /// Returns null for a null host without logging. Otherwise childName goes to
        /// Transform.Find, which matches a direct child by name and also accepts a slash path such
        /// as "Panel/Button" for deeper nodes.
        /// </summary>
        public static GameObject GetChild(GameObject host, string childName)
        {
            if (null == host)
            {
                return null;
            }

            Transform childTransform = host.transform.Find(childName);

            if (null == childTransform)
            {
                if ( JComponentUtil.OPEN_LOG_WARNING )
                {
                    Debug.LogWarning( string.Format( "未找到GameObject {0} 的名为 {1} 的次级GameObject！",
                                                                     host.name, childName ) );
                }

                return null;
            }

            return childTransform.gameObject;
        }

        /// <summary>
        /// A missing child gives default(T), which is null for any Component type. A child without
        /// a T also returns null, and that is logged only when OPEN_LOG_WARNING is set.
        /// </summary>
        public static T GetChildComponent<T>(GameObject host,string childName) where T : Component
        {
            GameObject childObject = GetChild(host, childName);
            if (null == childObject)
            {
                if ( JComponentUtil.OPEN_LOG_WARNING )
                {
                    Debug.LogWarning( string.Format( "未找到GameObject {0} 的名为 {1} 的次级GameObject！",
                                                                     null != host ? host.name : "null", childName ) );
                }

                return default(T);
            }

            T component = childObject.GetComponent<T>();
            
            if(null == component)
            {
                if ( JComponentUtil.OPEN_LOG_WARNING )
                {
                    Debug.LogWarning( string.Format( "未找到GameObject {0} 上类型为 {1} 的Component",
                                                                     null != host ? host.name : "null", typeof(T) ) );
                }
            }

            return component;
        }

        /// <summary>
        /// Adds a T to the named child without checking whether one is already there.
        /// </summary>
        public static T AddChildComponent<T>(GameObject host, string childName) where T : Component
        {
            GameObject childObject = GetChild(host, childName);
            if (null == childObject)
            {
                if ( JComponentUtil.OPEN_LOG_WARNING )
                {
                    Debug.LogWarning( string.Format( "未找到GameObject {0} 的名为 {1} 的次级GameObject！",
                                                                     null != host ? host.name : "null", childName ) );
                }

                return default(T);
            }

            T component = childObject.AddComponent<T>();

            if( null == component )
            {
                if ( JComponentUtil.OPEN_LOG_WARNING )
                {
                    Debug.LogWarning( string.Format( "未找到GameObject {0} 上类型为 {1} 的Component",
                                                                     null != host ? host.name : "null", typeof(T) ) );
                }
            }

            return component;
        }

        /// <summary>
        /// Same steps as GetChildComponent&lt;T&gt;, but for a type known only at run time, so the
        /// caller casts the returned Component.
        /// </summary>
        public static Component GetChildComponent (System.Type type, GameObject host, string childName)
        {
			GameObject childObject = GetChild(host, childName);
			if (null == childObject)
			{
				if ( JComponentUtil.OPEN_LOG_WARNING )
				{
                    Debug.LogWarning( string.Format( "未找到GameObject {0} 的名为 {1} 的次级GameObject！",
                                                                     null != host ? host.name : "null", childName ) );
				}

				return null;
			}

			Component component = childObject.GetComponent(type);
			
			if(null == component)
			{
				if ( JComponentUtil.OPEN_LOG_WARNING )
				{
					Debug.LogWarning( string.Format( "未找到GameObject {0} 上类型为 {1} 的Component",
                                                                     null != host ? host.name : "null", type ) );
				}
			}

			return component;
        }

        /// <summary>
        /// Run-time type form of AddChildComponent&lt;T&gt;, with the same null returns and
        /// logging.
        /// </summary>
        public static Component AddChildComponent(System.Type type, GameObject host, string childName)
        {
            GameObject childObject = GetChild(host, childName);
            if (null == childObject)
            {
                if ( JComponentUtil.OPEN_LOG_WARNING )
                {
                    Debug.LogWarning( string.Format( "未找到GameObject {0} 的名为 {1} 的次级GameObject！",
                                                                     null != host ? host.name : "null", childName ) );
                }

                return null;
            }

            Component component = childObject.AddComponent(type);

            if( null == component )
            {
                if ( JComponentUtil.OPEN_LOG_WARNING )
                {
                    Debug.LogWarning( string.Format( "未找到GameObject {0} 上类型为 {1} 的Component",
                                                                     null != host ? host.name : "null", type ) );
                }
            }

            return component;
        }

        /// <summary>
        /// Scans only the host's direct children, not deeper descendants, and gathers the
        /// JStateChangeable components of each into one list in child order. A host with no
        /// children yields an empty list.
        /// </summary>
        public static List<IJStateChangeable> GetStateChangeableChildren(GameObject host)
        {
            List<IJStateChangeable> result = new List<IJStateChangeable>();

            int childCount = host.transform.childCount;

            for (int index = 0; index < childCount; index++)
            {
                JStateChangeable[] components = host.transform.GetChild(index).gameObject.GetComponents<JStateChangeable>();

                foreach (IJStateChangeable stateChangeable in components)
                {
                    if( null != stateChangeable )
                    {
                        result.Add( stateChangeable );
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Starts with go's own name, then prepends each parent's name with a slash, and stops
        /// after the first ancestor carrying a Canvas, whose name is included. The do-while moves
        /// to the parent before checking for a Canvas, so a Canvas on go itself does not end the
        /// walk. Example: Main (Canvas) &gt; Shop &gt; item_3 &gt; Buy gives "Main/Shop/item/Buy".
        /// </summary>
        public static string GetAudioSettingPath(GameObject go)
        {
            Transform current = go.transform;
            string result = GetAudioSettingName(current.name);
            do
            {
                current = current.parent;
                result = GetAudioSettingName(current.name) + @"/" + result;
            }
            while (null == current.GetComponent<Canvas>());
            return result;
        }

        /// <summary>
        /// Any name containing this text anywhere is collapsed to ITEM_NAME, so entries such as
        /// item_0 and item_12 share one path segment.
        /// </summary>
        private const string ITEM_NAME_PREFIX = @"item_";
        private const string ITEM_NAME = @"item";

        /// <summary>
        /// Uses Contains rather than a prefix test, so "shop_item_2" also becomes "item". All other
        /// names pass through unchanged.
        /// </summary>
        private static string GetAudioSettingName(string name)
        {
            if (name.Contains(ITEM_NAME_PREFIX))
            {
                return ITEM_NAME;
            }
            else
            {
                return name;
            }
        }
    }
}
