/*
 * Serves AJAX calls by reflection: each request names an assembly (DLL) and a
 * Namespace.Class.Method (METHAD), and the pair must appear in the zlddDoNet.AllowedMethods app
 * setting. The form keys name the parameter types and the form values carry the arguments. Strings
 * and value types are converted directly, while classes are parsed from JSON through
 * Serialize.Deserialize. The return value goes back as XML, JSON or plain text, and any
 * exception's message becomes the response body instead.
 */
using System;
using System.Web;
using System.Reflection;
using DotNet.DT_Web.Json;

namespace DataGridView
{
	public class AjaxHandlerFactory : IHttpHandler, System.Web.SessionState.IRequiresSessionState
	{
		// 私有变量(成员变量) 
		private HttpRequest Request;
		private HttpResponse Response;
		private System.Web.SessionState.HttpSessionState Session;
		/// <summary>
		/// Returns true, so ASP.NET may reuse one instance for later requests. ProcessRequest
		/// overwrites the Request, Response and Session fields at the start of each call.
		/// </summary>
		public bool IsReusable
		{
			get
			{
				return true;
			}
		}

		public static object CreateObjectNoCache(string AssemblyPath, string classNamespace) // 创建DLL 的实例;
		{
			try
			{
				return Assembly.Load(AssemblyPath).CreateInstance(classNamespace);
			}
			catch
			{
				return null;
			}
		}

		public void ProcessRequest(HttpContext context)
		{
			//获得客户端传递的参数信息
			Request = context.Request;
			Response = context.Response;
			Session = context.Session;
			// Asks the browser not to cache replies, so repeated grid requests with equal URLs
			// still reach the server.
			Response.CacheControl = "no-cache";
            // Allowed entries take the form DLL:Namespace.Class.Method, joined by commas with no
            // trimming. For example, DLL=elreria with METHAD=elreria.IGetData.flexigridlist must
            // match the entry elreria:elreria.IGetData.flexigridlist. A missing setting splits to
            // one empty entry, which no request can match.
            try
            {
                //获得方法调用
                string METHAD = Request["METHAD"];
                //只调用 Web.config 的 zlddDoNet.AllowedMethods 中列出的方法(DLL:类名.方法名,逗号分隔)
                if (Array.IndexOf(("" + System.Web.Configuration.WebConfigurationManager.AppSettings["zlddDoNet.AllowedMethods"]).Split(','), Request["DLL"] + ":" + METHAD) == -1)
                    throw new UnauthorizedAccessException("不允许调用的方法: " + METHAD);

                //获得类名
                string classNamespace = METHAD.Substring(0, METHAD.LastIndexOf("."));
                //获得类实例
                object instance = CreateObjectNoCache(Request["DLL"], classNamespace);
                Type oType = instance.GetType();

                //构建参数
                int count = Request.Form.AllKeys.Length;
                object[] args = new object[count];
                Type[] types = new Type[count];

                for (int i = 0; i < count; i++)
                {
                    //根据发送的类型构建参数类型
                    string strType = Request.Form.AllKeys[i];
                    Type type = null;
                    // A trailing bracket part is cut off, so System.String[1] becomes
                    // System.String; this lets two arguments of one type use distinct form keys.
                    if (strType.IndexOf("[") != -1)
                    {
                        type = Type.GetType(strType.Remove(strType.LastIndexOf("[")), true, true);
                    }
                    else
                    {
                        type = Type.GetType(strType, true, true);
                    }
                    // Types are collected in form order and then select the overload by exact
                    // parameter list. An interface type gets no value and is passed as null.
                    types[i] = type;

                    //构建参数值
                    if ((type.Equals(typeof(string))) || !(type.IsInterface || type.IsClass))
                    {
                        args[i] = Convert.ChangeType(Request.Form[i], type);
                    }
                    else if (type.IsClass)
                    {
                        //反序列化创建实例
                        args[i] = Serialize.Deserialize(Request.Form[i], type);
                    }
                }

                //获得要调用的方法
                MethodInfo method = oType.GetMethod(METHAD.Substring(METHAD.LastIndexOf(".") + 1), types);

                //运行方法
                object Value = method.Invoke(instance, args);

                //根据返回值类型输出
                if (Value != null && (Value.GetType().IsClass) && !Value.GetType().Equals(typeof(string)))
                {
                    if (Value.GetType().Equals(typeof(System.Xml.XmlDocument)))
                    {
                        Response.ContentType = "text/xml";
                        Response.Write(((System.Xml.XmlDocument)Value).OuterXml);
                    }
                    else
                    {
                        Response.Write(Serialize.Serializer(Value));
                    }
                }
                else
                {
                    Response.Write(Value);
                }
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
		}
	}
}
