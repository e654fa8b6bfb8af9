/*
 * Wraps Json.NET with one set of settings for both directions: null members are skipped, unknown
 * JSON members are ignored, reference loops are cut, and collections are replaced rather than
 * appended to. Serializer adds the matching custom converter when the value is exactly a DataRow,
 * DataTable or DataSet, and it returns indented JSON. Deserialize reads JSON text into the
 * requested type.
 */
using System;
using Newtonsoft.Json;
using System.IO;
using System.Data;

namespace DotNet.DT_Web.Json
{
	/// <summary>
	/// Json序列化
	/// </summary>
	public class Serialize
	{
		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string Serializer(object value)
		{
			//获取类型
			Type t = value.GetType();

			//新建序列对象
			JsonSerializer s = new JsonSerializer();
			//设置属性为null时忽略
			s.NullValueHandling = NullValueHandling.Ignore;
			s.ObjectCreationHandling = ObjectCreationHandling.Replace;
			s.MissingMemberHandling = MissingMemberHandling.Ignore;
			// A reference back to an object already being written is left out instead of throwing.
			s.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;

			//根据类型设置对应的json序列化器
			if (t == typeof(DataRow))
				s.Converters.Add(new DataRowConverter());
			else if (t == typeof(DataTable))
				s.Converters.Add(new DataTableConverter());
			else if (t == typeof(DataSet))
				s.Converters.Add(new DataSetConverter());

			//创建字符串输出流
			StringWriter sw = new StringWriter();
			//创建Json字符串输出流
			JsonTextWriter writer = new JsonTextWriter(sw);
			//格式化输出
			writer.Formatting = Formatting.Indented;
			writer.QuoteChar = '"';

			//开始序列化
			s.Serialize(writer, value);

			//返回Json字符串结果
			string output = sw.ToString();

			//关闭writer
			writer.Close();
			//关闭StringWriter
			sw.Close();

			return output;
		}

		/// <summary>
		/// 反序列化
		/// </summary>
		/// <param name="jsonText"></param>
		/// <param name="valueType"></param>
		/// <returns></returns>
		public static object Deserialize(string jsonText, Type valueType)
		{
			//创建序列化器
			JsonSerializer s = new JsonSerializer();
			//采用松散标准
			s.NullValueHandling = NullValueHandling.Ignore;
			// Replace makes the serializer create new collection and object values instead of
			// filling the ones made by the target's constructor.
			s.ObjectCreationHandling = ObjectCreationHandling.Replace;
			s.MissingMemberHandling = MissingMemberHandling.Ignore;
			s.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;

			//创建字符串输入流
			StringReader sr = new StringReader(jsonText);
			//创建Json字符串输入读取器
			JsonTextReader r = new JsonTextReader(sr);

			//执行反序列化
			object v = s.Deserialize(r, valueType);

			//关闭reader
			r.Close();

			return v;
		}
	}
}
