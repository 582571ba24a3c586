/*
 * Holds one JSON object member as a pair of a string key and a JsonData value; the constructor
 * sets both, and the Key and Value properties can replace either later.
 */
using System;

namespace LitJson
{

   public class JsonKeyValuePair
   {
      private JsonData data;

      private String    key;

      public JsonKeyValuePair(String key, JsonData data)
      {
         this.key  = key;

         this.data = data;
      }

      public JsonData Value
      {
         get
         {
            return data;
         }
         set
         {
            data = value;
         }
      }

      public String Key
      {
         get
         {
            return key;
         }
         set
         {
            key = value;
         }
      }
   }
}
