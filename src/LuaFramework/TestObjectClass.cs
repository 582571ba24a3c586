/*
 * Small data holder whose name, integer and float are set once by the constructor and joined into
 * one line of text by ToString.
 */
namespace LuaFramework
{
    public class TestObjectClass {
        public string name;
        public int value1;
        public float value2;

        public TestObjectClass(string name, int value1, float value2) {
            this.name = name;
            this.value1 = value1;
            this.value2 = value2;
        }

        public override string ToString() {
            return string.Format("name={0} value1={1} = value2={2}",
                this.name, this.value1, this.value2);
        }
    }
}
