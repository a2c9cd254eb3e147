// Stand-in for Unity's assertions module: src/ only names its namespace, so the class has no members.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
