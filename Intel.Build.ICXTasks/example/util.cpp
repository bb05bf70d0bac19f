// Example library function.
int add(int a, int b)
{
    return a + b;
}
