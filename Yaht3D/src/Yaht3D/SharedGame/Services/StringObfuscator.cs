/*
 * XORs each character with i, so applying it twice with the same i restores the input; for
 * example, 'A' (65) ^ 1 gives '@' (64), and '@' ^ 1 gives back 'A'.
 */
namespace Yaht3D.SharedGame.Services
{
    public static class StringObfuscator
    {
        public static string TransformString(string key, int i)
        {
            var chars = key.ToCharArray();
            for (var index = 0; index < chars.Length; index++)
            {
                chars[index] = (char)(chars[index] ^ i);
            }
            return new string(chars);
        }
    }
}
